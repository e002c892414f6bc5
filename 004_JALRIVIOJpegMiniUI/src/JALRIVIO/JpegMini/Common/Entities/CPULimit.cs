namespace JALRIVIO.JpegMini.Common.Entities
{
    /// <summary>
    /// How much of the processor the optimization may use.
    /// </summary>
    public enum CPULimit
    {
        MaxPower,
        ThreeQurters,
        HalfPower,
        QurterPower,
        SingleCore
    }
}
