using System;

namespace Library.Core
{
    public enum MeterModel
    {
        AS71,
        AS81
    }

    /// <summary>
    /// The connected meter. Any model number other than AS71 and AS81 takes the layout of the
    /// other models.
    /// </summary>
    public class MeterInfo
    {
        private int meterModel;

        public int GetMeterModel()
        {
            return meterModel;
        }

        public void SetMeterModel(int model)
        {
            meterModel = model;
        }
    }

    /// <summary>
    /// Settings shared by the channel and the reply parsers.
    /// </summary>
    public static class GlobalData
    {
        public static string CommPortToUse = string.Empty;
        public static string BaudRateToUse = "9600";
        public static MeterInfo MeterInfo = new MeterInfo();
    }
}
