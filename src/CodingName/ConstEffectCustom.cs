/// <summary>
/// Custom effect timing: a type, a sound effect id, four time segments and eight parameters, read
/// by RW in that order. The se property caches its resource lookup and repeats it only when seID
/// differs from the cached id; seID 0 or less yields null. GetTimeRate scales each nTime by 0.01
/// and walks the segments, returning the segment index and the fraction elapsed within it. With
/// nTime 50 and 100, fTime 0.8 passes segment 0 (0.5), leaving 0.3 of 1.0, so it gives period 1 and
/// rate 0.3. Past every segment it gives period 4 and rate 1.
/// </summary>
public class ConstEffectCustom : ConstBaseData
{
    public enum CustomType
    {
        None = 0,
        FlyTo,
        FlyFrom
    }

    public const int NUM_TIME = 4;
    public const int NUM_PARAM = 8;

    public CustomType type = CustomType.None;
    public int[] nTime = new int[NUM_TIME];
    public int[] nParam = new int[NUM_PARAM];
    public int seID;

    // [WORKAROUND] cache
    private int __seID_bak;
    private ConstSEResource __se_bak;

    //  Constructor
    public ConstEffectCustom() {}

    // Properties
    public ConstSEResource se
    {
        get
        {
            if (seID != __seID_bak)
            {
                __seID_bak = seID;
                __se_bak = (seID > 0) ? ConstData.Instance.seResource[seID] : null;
            }
            return __se_bak;
        }
    }

    // Functions
    protected override bool RW(DataRW data)
    {
        id = (int) data.RW_MS((uint)id);
        type = (CustomType) data.RW_MS((uint)type);

        seID = data.RW_MSU(seID);
        for (int i = 0; i < NUM_TIME; i++)
        {
            nTime[i] = data.RW_MSU(nTime[i]);
        }
        for (int i = 0; i < NUM_PARAM; i++)
        {
            nParam[i] = data.RW_MSU(nParam[i]);
        }
        return true;
    }

    public float GetTimeRate(float fTime, out int nPeriod)
    {
        for (int i = 0; i < NUM_TIME; i++)
        {
            if (fTime < nTime[i] * 0.01f)
            {
                nPeriod = i;
                return fTime / (nTime[i] * 0.01f);
            }
            fTime -= nTime[i] * 0.01f;
        }
        nPeriod = NUM_TIME;
        return 1.0f;
    }
}
