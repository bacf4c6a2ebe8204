namespace CationPlayServer
{
    // 公開プラットフォーム (NetworkSendData.pl / PlayerPrefs "ps")
    public enum EmPF : int {
        /// <summary>
        /// Each member keeps an explicit code, so a new platform needs a number not yet used.
        /// </summary>
        MYPLAY3_PS3 = 11,
        MYPLAY3_VITA = 12,
        ANDROID = 13,
    }
}
