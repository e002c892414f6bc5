namespace JALRIVIO.JPEGMini.Common
{
    /// <summary>
    /// Where the licence library keeps its files (the licence file) at run time.
    /// </summary>
    public static class c_YL_LibPath
    {
        public static readonly string YL_LicenceProlongationLibPath_RT = YL_ActivationManager.DefaultFolder;
    }
}
