/*
 * Static extension helpers used across the game: filtering and counting non-null, valid array
 * entries; copying arrays in place with padding or truncation; date and time text built from
 * localized templates; enum parsing with fallbacks; copying Unity components by reflection; small
 * string rewrites. Most methods stand alone. CopyArray_Index resolves an index array into entries
 * through a ConstBaseDataArray, and CopyArray_RIndex writes entry ids back into an int array. The
 * date formatters share ToJPString(DayOfWeek) for the weekday name, and AddComponent relies on
 * GetCopyOf.
 */
using UnityEngine;

public static class OtherExtension
{
    /// <summary>
    /// ToIDChar maps 0 to "a" and 25 to "z", one letter per index; any other value yields an empty
    /// string.
    /// </summary>
    private const string int2idchar = "abcdefghijklmnopqrstuvwxyz";

    #region ConstBaseData配列の配列対象なデータを数える
    /// <summary>
    /// A null array counts as 0, and a null slot is skipped before isValid() is called on it.
    /// </summary>
    public static int ValidCount(this ConstBaseData[] obj)
    {
        if (obj == null) {
            return 0;
        }
        int count = 0;
        for (int nIndex = 0; nIndex < obj.Length; nIndex++) {
            if (obj[nIndex] != null && obj[nIndex].isValid()) {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Lazy and non-generic: nothing runs until enumeration, a null array gives an empty sequence,
    /// and callers must cast each element.
    /// </summary>
    public static System.Collections.IEnumerable ValidList(this ConstBaseData[] obj)
    {
        if (obj != null) {
            for (int i = 0; i < obj.Length; i++) {
                if (obj[i] != null && obj[i].isValid()) {
                    yield return obj[i];
                }
            }
        }
    }
    #endregion


    #region ConstStructInterface配列の配列対象なデータを数える（Struct）
    /// <summary>
    /// Uses the same filter as ValidCount, but for any array whose element type implements
    /// ConstStructInterface.
    /// </summary>
    public static int ValidCountS<Type>(this Type[] obj) where Type : ConstStructInterface
    {
        if (obj == null) {
            return 0;
        }
        int count = 0;

        for (int nIndex = 0; nIndex < obj.Length; nIndex++) {
            if (obj[nIndex] != null && obj[nIndex].isValid()) {
                count++;
            }
        }
        return count;
    }

    public static System.Collections.IEnumerable ValidListS<Type>(this Type[] obj) where Type : ConstStructInterface
    {
        if (obj != null) {
            for (int i = 0; i < obj.Length; i++) {
                if (obj[i] != null && obj[i].isValid()) {
                    yield return obj[i];
                }
            }
        }
    }
    #endregion


    #region SavedBaseData配列の数を数える
    /// <summary>
    /// Same rule for saved data: a slot counts only if it is non-null and isValid() returns true.
    /// </summary>
    public static int ValidCount(this SavedBaseData[] obj)
    {
        if (obj == null) {
            return 0;
        }
        int count = 0;
        for (int nIndex = 0; nIndex < obj.Length; nIndex++) {
            if (obj[nIndex] != null && obj[nIndex].isValid()) {
                count++;
            }
        }
        return count;
    }

    public static System.Collections.IEnumerable ValidList(this SavedBaseData[] obj)
    {
        if (obj != null) {
            for (int i = 0; i < obj.Length; i++) {
                if (obj[i] != null && obj[i].isValid()) {
                    yield return obj[i];
                }
            }
        }
    }
    #endregion
    #region Class配列の数を数える
    /// <summary>
    /// Unlike the other counters, there is no isValid() check here, so every non-null slot counts.
    /// </summary>
    public static int ValidCountC<Type>(this Type[] obj) where Type : class
    {
        if (obj == null) {
            return 0;
        }
        int count = 0;
        for (int nIndex = 0; nIndex < obj.Length; nIndex++) {
            if (obj[nIndex] != null) {
                count++;
            }
        }
        return count;
    }

    public static System.Collections.IEnumerable ValidListC<Type>(this Type[] obj) where Type : class
    {
        if (obj != null) {
            for (int i = 0; i < obj.Length; i++) {
                if (obj[i] != null) {
                    yield return obj[i];
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// インデックスの配列を元にコンフィグ情報から値をコピー
    /// </summary>
    /// <typeparam name="Type"></typeparam>
    /// <param name="dst"></param>
    /// <param name="dataList"></param>
    /// <param name="src"></param>
    public static void CopyArray_Index<Type>(this Type[] dst, ConstBaseDataArray<Type> dataList, int[] src) where Type : ConstBaseData, new()
    {
        // dst is overwritten in place and keeps its length; a null dst makes the call do nothing.
        if (dst == null) {
            return;
        }

        int end;
        int dst_size = dst.Length;

        // With no source, every slot is cleared to null.
        if (src == null) {
            for (end = 0; end < dst_size; end++) {
                dst[end] = null;
            }
            return;
        }

        int src_size = src.Length;
        int copysize = src_size;
        // Example: 5 indices into 3 slots copies only the first 3; 2 indices into 4 slots sets
        // slots 2 and 3 to null, then resolves slots 0 and 1.
        if (copysize > dst_size) { //削られる
            copysize = dst_size;
        } else if (copysize < dst_size) {
            for (end = copysize; end < dst_size; end++) {
                dst[end] = null;
            }
        }
        for (end = 0; end < copysize; end++) {
            // Each stored index goes through the dataList indexer, so dst ends up holding entries,
            // not numbers.
            dst[end] = dataList[src[end]];
        }
    }

    /// <summary>
    /// データ配列のIDをインデックス配列にコピー
    /// </summary>
    /// <typeparam name="Type"></typeparam>
    /// <param name="dst"></param>
    /// <param name="src"></param>
    public static void CopyArray_RIndex<Type>(this int[] dst, Type[] src) where Type : ConstBaseData, new()
    {
        // Counterpart of CopyArray_Index. It writes each entry's id, pads unused slots with 0, and
        // zeroes the whole array when src is null.
        if (dst == null) {
            return;
        }

        int end;
        int dst_size = dst.Length;

        if (src == null) {
            for (end = 0; end < dst_size; end++) {
                dst[end] = 0;
            }
            return;
        }

        int src_size = src.Length;
        int copysize = src_size;
        if (copysize > dst_size) { //削られる
            copysize = dst_size;
        } else if (copysize < dst_size) {
            for (end = copysize; end < dst_size; end++) {
                dst[end] = 0;
            }
        }

        for (end = 0; end < copysize; end++) {
            // A null entry is written as 0, so in the output a missing entry and an entry whose id
            // is 0 cannot be told apart.
            if (src[end] != null) {
                dst[end] = src[end].id;
            }
            else {
                dst[end] = 0;
            }
        }
    }

    /// <summary>
    /// 表示用の文章出力
    /// </summary>
    /// <typeparam name="Type"></typeparam>
    /// <param name="array"></param>
    /// <returns></returns>
    public static string DumpArray<Type>(this Type[] array)
    {
        // Null and empty arrays get different markers. A null element adds empty text, so
        // {1,null,3} gives "1,,3".
        if (array == null) {
            return "(null)";
        }

        if (array.Length <= 0) {
            return "(null array)";
        }

        string retstr = string.Empty;
        for (int nIndex = 0; nIndex < array.Length; nIndex++) {
            if (nIndex > 0) {
                retstr += ",";
            }
            retstr += array[nIndex]?.ToString();
        }
        return retstr;
    }

    /// <summary>
    /// 別の配列を参照コピーしつつ、必要に応じて配列を拡大・縮小。指定した値で初期化する
    /// </summary>
    /// <typeparam name="Type"></typeparam>
    /// <param name="dst"></param>
    /// <param name="src"></param>
    /// <param name="emptyValue"></param>
    public static void CopyArray<Type>(this Type[] dst, Type[] src, Type emptyValue = default)
    {
        // Only references are copied, so for reference types dst and src share their elements
        // afterwards. emptyValue defaults to default(Type) and fills any slot with no source.
        if (dst == null) {
            return;
        }
        int end;
        int dst_size = dst.Length;

        if (src == null)
        {
            for (end = 0; end < dst_size; end++)
            {
                dst[end] = emptyValue;
            }
            return;
        }

        int src_size = src.Length;
        int copysize = src_size;
        // Example: src of length 2 into dst of length 4 puts emptyValue in slots 2 and 3; a longer
        // src is cut to the length of dst.
        if (copysize > dst_size)
        { //削られる
            copysize = dst_size;
        }
        else if (copysize < dst_size)
        {
            for (end = copysize; end < dst_size; end++)
            {
                dst[end] = emptyValue;
            }
        }

        for (end = 0; end < copysize; end++)
        {
            dst[end] = src[end];
        }
    }

    public static void Shuffle<Type>(this Type[] array)
    {
        // A null array throws here. Each pass swaps slot i with a slot chosen from i to len-1.
        int len = array.Length;
        var random = new System.Random();
        for (var i = 0; i < len; i++)
        {
            // NextDouble is below 1, so j stays under len. Example: len 4, i 1, draw 0.7 gives 1 +
            // (int)(0.7*3) = 3.
            var j = i + (int)(random.NextDouble() * (len - i));
            var temp = array[j];
            array[j] = array[i];
            array[i] = temp;
        }
    }

    public static string ToIDChar(this int n)
    {
        if (0 <= n && n < int2idchar.Length) {
            return int2idchar.Substring(n, 1);
        } else {
            return string.Empty;
        }
    }

    /// <summary>
    /// Wraps every character in a sprite tag: ',' becomes sprite 10, '/' becomes 11, and any other
    /// character is used as written, so "1,2" becomes
    /// "&lt;sprite=1&gt;&lt;sprite=10&gt;&lt;sprite=2&gt;".
    /// </summary>
    public static string ParseNumber(this string text)
    {
        string conv = string.Empty;
        char[] ar = text.ToCharArray();
        foreach (var c in ar)
        {
            string spstr = string.Empty;
            if (c == ',')
                spstr = "10";
            else if (c == '/')
                spstr = "11";
            else
                spstr = c.ToString();

            conv += "<sprite=" + spstr + ">";
        }
        return conv;
    }


    public static GameObject CreateGameObject(this Sprite sprite, string name = "")
    {
        // An empty name falls back to the sprite's own name.
        GameObject sprObj = new GameObject(name == string.Empty ? sprite.name : name);
        SpriteRenderer ren = sprObj.AddSpriteRenderer();
        ren.sprite = sprite;
        return sprObj;
    }

    public static Type[] ToArray1<Type>(this Type data) where Type : class
    {
        Type[] adata = new Type[1];
        adata[0] = data;
        return adata;
    }

    /// <summary>
    /// Any exception from Enum.Parse, such as an unknown name, null text or a Type that is not an
    /// enum, returns defaultValue.
    /// </summary>
    public static Type ToEnumValue<Type>(this string text, Type defaultValue, bool isIgnoreCase = false)
    {
        Type value;
        try{
            value = (Type)System.Enum.Parse(typeof(Type), text, isIgnoreCase);
        }
        catch (System.Exception ){
            return defaultValue;
        }
        return value;
    }

    /// <summary>
    /// If the enum parse or the cast to int fails, the text is parsed as a plain integer instead,
    /// and exceptions from int.Parse are not caught.
    /// </summary>
    public static int ToEnumValueInt<Type>(this string text, bool isIgnoreCase = false)
    {
        int value;
        try
        {
            value = (int)System.Enum.Parse(typeof(Type), text, isIgnoreCase);
        }
        catch (System.Exception )
        {
            return int.Parse(text);
        }
        return value;
    }

    /// <summary>
    /// Maps src linearly onto 0..1 between fStart and fEnd and clamps at both ends. Example: 0.5
    /// with 0.25..0.75 gives 0.5. When fStart equals fEnd, the two clamps run first, so no division
    /// by zero happens.
    /// </summary>
    public static float SubRate(this float src,float fStart = 0.0f,float fEnd = 1.0f)
    {
        if (src <= fStart)
        {
            return 0;
        }else if( src >= fEnd)
        {
            return 1;
        }
        else{
            return(src - fStart) / (fEnd - fStart);
        }
    }

    #region DateTime拡張
    public static string ToJPString(this System.DateTime date)
    {
        // The localized template receives year, month, day and weekday name as arguments 0 to 3.
        return string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_DATE_YEAR_MONTH_DAY"), date.Year, date.Month, date.Day, ToJPString(date.DayOfWeek));
    }

    public static string ToJPTimeString(this System.DateTime date)
    {
        // The fifth argument is the time as two-digit hours and minutes.
        return string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_DATE_YEAR_MONTH_DAY_TIME_JP"),
            date.Year, date.Month, date.Day, ToJPString(date.DayOfWeek),
            date.Hour.ToString("00")+":"+date.Minute.ToString("00"));
    }

    public static string ToDateString(this System.DateTime date)
    {
        // Month and day are padded to two digits; the year is written as is.
        string sDate = date.Year + "/" + date.Month.ToString("00") + "/" + date.Day.ToString("00");
        return sDate;
    }

    public static string ToTimeString(this System.DateTime date)
    {
       string sDate = date.Hour.ToString("00") + ":" + date.Minute.ToString("00");
        return sDate;
    }

    public static string ToTimeString(this int time)
    {
        // Splits a count of seconds into H:MM:SS without wrapping at 24 hours. Example: 3725 gives
        // "01:02:05", and 90000 gives "25:00:00".
        int h = time / 3600;    //hour
        int m = (time % 3600) / 60; //min
        int s = (time % 3600) % 60;    //sec
        string sDate = h.ToString("D2") + ":" + m.ToString("D2") +":"+ s.ToString("D2");
        return sDate;
    }

    public static string ToYearlessShortString(this System.DateTime date)
    {
        string sDate = date.Month.ToString("00") + "/" + date.Day.ToString("00")+" "+
            date.Hour.ToString("00") + ":" + date.Minute.ToString("00");
        return sDate;
    }
    public static long ToUnixTimeStamp(this System.DateTime date)
    {
        // DateTime subtraction ignores Kind, so the result counts from the epoch on whatever clock
        // date is in. Fractional seconds are truncated.
        return (long)date.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
    }

    public static long ToJavaTimeStamp(this System.DateTime date)
    {
        return (long)date.Subtract(new System.DateTime(1970, 1, 1)).TotalMilliseconds;
    }

    /// <summary>
    /// Any value outside Sunday through Saturday returns an empty string.
    /// </summary>
    public static string ToJPString(this System.DayOfWeek day)
    {
        switch (day)
        {
            case System.DayOfWeek.Sunday: return LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_SUNDAY");
            case System.DayOfWeek.Monday: return LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_MONDAY");
            case System.DayOfWeek.Tuesday: return LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_TUESDAY");
            case System.DayOfWeek.Wednesday: return LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_WEDNESDAY");
            case System.DayOfWeek.Thursday: return LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_THURSDAY");
            case System.DayOfWeek.Friday: return LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_FRIDAY");
            case System.DayOfWeek.Saturday: return LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_SATURDAY");
            default: return string.Empty;
        }
    }
    #endregion

    public static bool isContains<Type>(this Type[] list, Type check) where Type : class
    {
        if (list != null)
        {
            for (int i = 0; i < list.Length; i++)
            {
                // == on a class-constrained type parameter compares references, not Equals. A null
                // check value matches a null slot.
                if (list[i] == check) return true;
            }
        }
        return false;
    }

    public static int SortableRank(this int rank)
    {
        // Reorders ranks 1 to 7 into sort keys: 6 becomes 1, 5 becomes 2, 1 to 4 become 3 to 6,
        // and 7 stays 7. Any other value passes through unchanged.
        switch (rank)
        {
        case 1: return 3;
        case 2: return 4;
        case 3: return 5;
        case 4: return 6;
        case 5: return 2;
        case 6: return 1;
        case 7: return 7;
        default: return rank;
        }
    }

    public static int SortableRank(this byte rank)
    {
        return ((int)rank).SortableRank();
    }

    /// <summary>
    /// Example: length 5, index 1, length 3 returns elements 1 to 3. Array.Copy throws if index +
    /// length runs past the source.
    /// </summary>
    public static Type[] SubArray<Type>(this Type[] data, int index, int length)
    {
        Type[] result = new Type[length];
        System.Array.Copy(data, index, result, 0, length);
        return result;
    }


    #region unity explanation funcs
    /// <summary>
    /// Copies writable properties and all instance fields declared directly on comp's runtime type
    /// from other onto comp. Because of DeclaredOnly, members inherited from base classes are not
    /// copied. Returns null when the runtime types differ.
    /// </summary>
    public static T GetCopyOf<T>(this Component comp, T other) where T : Component
    {
        System.Type type = comp.GetType();
        if (type != other.GetType()) return null; // type mis-match
        System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Default;
        System.Reflection.PropertyInfo[] pinfos = type.GetProperties(flags);
        foreach (var pinfo in pinfos)
        {
            if (pinfo.CanWrite)
            {
                try
                {
                    // Property setters that throw are ignored, while errors from setting fields
                    // below are not caught.
                    pinfo.SetValue(comp, pinfo.GetValue(other, null), null);
                }
                catch { } // In case of NotImplementedException being thrown. For some reason specifying that exception didn't seem to catch it, so I didn't catch anything specific.
            }
        }
        System.Reflection.FieldInfo[] finfos = type.GetFields(flags);
        foreach (var finfo in finfos)
        {
            // Fields are set after properties, so field values overwrite anything a property
            // setter wrote into them.
            finfo.SetValue(comp, finfo.GetValue(other));
        }
        return comp as T;
    }

    public static T AddComponent<T>(this GameObject go, T toAdd) where T : Component
    {
        // The new component stays attached even when GetCopyOf returns null because toAdd's
        // runtime type is not exactly T.
        return go.AddComponent<T>().GetCopyOf(toAdd);
    }
    #endregion


    /// <summary>
    /// xmlのリッチテキストタグを表示可能にする
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static string EscapeRichText(this string name)
    {
        // Only an opening tag is prepended, so any text concatenated after the name is also left
        // unparsed.
        return "<noparse>" + name;
    }

    /// <summary>
    /// 横倒しの「ー」を縦倒しの「｜」にする
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static string ToVerticalText(this string name)
    {
        // Replaces each 'ー' with '｜' and leaves all other characters unchanged; null input throws.
        return name.Replace('ー', '｜');
    }
}
