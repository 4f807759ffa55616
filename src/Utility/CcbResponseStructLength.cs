/*
 * Byte counts of each analog input channel parameter as carried in a response, grouped by value
 * kind: text in UTF-16, floats in 4 bytes, 16-bit integers in 2, bytes and flags in 1. Being
 * const, each value is copied into every assembly that uses it at build time, so a changed size
 * takes effect there only after that assembly is rebuilt.
 */
namespace Link.Cob.NonSafe.Utility
{
    /// <summary>
    /// Data sizes, in bytes, of the parameters of an analog input (gas detector) channel in a response.
    /// </summary>
    public static class CcbResponseStructLength
    {
        #region TEXT

        /// <summary>Field device name: 31 UTF-16 characters.</summary>
        public const int FIELDDEVICENAME = 62;

        /// <summary>Gas name: 11 UTF-16 characters.</summary>
        public const int GASNAME = 22;

        #endregion TEXT

        #region FLOAT

        /// <summary>
        /// A reader stepping through fields in sequence adds these counts to its offset; for fields
        /// laid out as GASRANGEMIN, GASRANGEMAX, DECIMALPLACES they start at 0, 4 and 8 and take 9
        /// bytes in all.
        /// </summary>
        public const int CALIBDEFAULTSPANGASCONC = 4;
        public const int CALIBMAXSPANGASCONC = 4;
        public const int CALIBMAXSPANSIGNAL = 4;
        public const int CALIBMAXZEROOFFSET = 4;
        public const int CALIBMINSPANGASCONC = 4;
        public const int CALIBMINSPANSIGNAL = 4;
        public const int CCBALARM1LEVEL = 4;
        public const int FAULTOVERRANGELIMIT = 4;
        public const int FAULTUNDERRANGELIMIT = 4;
        public const int GASCONCZEROSUPPRMAX = 4;
        public const int GASCONCZEROSUPPRMIN = 4;
        public const int GASRANGEMAX = 4;
        public const int GASRANGEMIN = 4;
        public const int MAXIMUMSPANSIGNAL = 4;
        public const int MAXIMUMZEROOFFSET = 4;
        public const int MINIMUMSPANSIGNAL = 4;
        public const int MINIMUMZEROOFFSET = 4;
        public const int PREALARM = 4;
        public const int RATEALARMLEVEL = 4;
        public const int SIGNALOVERRANGELIMIT = 4;
        public const int SIGNALRANGEMAX = 4;
        public const int SIGNALRANGEMIN = 4;
        public const int SIGNALUNDERRANGELIMIT = 4;
        public const int STELALARMLEVEL = 4;
        public const int THRESHOLD1ALARMLEVEL = 4;
        public const int THRESHOLD2ALARMLEVEL = 4;
        public const int THRESHOLD3ALARMLEVEL = 4;
        public const int THRESHOLDALARMHYSTERESIS = 4;

        #endregion FLOAT

        #region UINT16

        /// <summary>
        /// Two-byte values; like the floats, their byte order within the response is set by the
        /// reader, not here.
        /// </summary>
        public const int FAULTINHIBITDELAY = 2;
        public const int RATEALARMINTERVAL = 2;

        #endregion UINT16

        #region BYTE

        /// <summary>
        /// Single-byte values, unlike the text and multi-byte fields above, need no byte order.
        /// </summary>
        public const int CALIBINTERVAL = 1;
        public const int DECIMALPLACES = 1;
        public const int STELTIMEINTINDEX = 1;

        #endregion BYTE

        #region FLAG

        /// <summary>
        /// Each flag takes a whole byte rather than one bit, so N flags occupy N bytes; the 24
        /// flags below take 24 bytes.
        /// </summary>
        public const int CALIBREMINDER = 1;
        public const int CCBALARM1SETTING = 1;
        public const int CCBALARM1TYPE = 1;
        public const int FAULTINHIBITENABLE = 1;
        public const int FAULTOVERRANGELATCH = 1;
        public const int FAULTUNDERRANGELATCH = 1;
        public const int FULLSCALEEXCEEDEDENABLE = 1;
        public const int POWERONDELAYENABLE = 1;
        public const int RATEALARMENABLE = 1;
        public const int RATEALARMLATCH = 1;
        public const int RATEALARMTRIGGERED = 1;
        public const int SIGNALOVERRANGELATCH = 1;
        public const int SIGNALUNDERRANGELATCH = 1;
        public const int STELALARMENABLE = 1;
        public const int STELALARMLATCH = 1;
        public const int THRESHOLD1ALARMENABLE = 1;
        public const int THRESHOLD1ALARMLATCH = 1;
        public const int THRESHOLD1ALARMTRIGGERED = 1;
        public const int THRESHOLD2ALARMENABLE = 1;
        public const int THRESHOLD2ALARMLATCH = 1;
        public const int THRESHOLD2ALARMTRIGGERED = 1;
        public const int THRESHOLD3ALARMENABLE = 1;
        public const int THRESHOLD3ALARMLATCH = 1;
        public const int THRESHOLD3ALARMTRIGGERED = 1;

        #endregion FLAG
    }
}
