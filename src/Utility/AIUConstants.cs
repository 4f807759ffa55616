namespace Link.Cob.NonSafe.Utility
{
    /// <summary>
    /// Parameter IDs and data sizes of the channel details common to every I/O channel.
    /// </summary>
    public static class AIUConstants
    {
        #region PARAMETER IDS

        /// <summary>Parameter ID of the channel ID.</summary>
        public const int AIU_CHANNEL_DETAILS_CHANNEL_ID = 1;

        /// <summary>Parameter ID of the channel type.</summary>
        public const int AIU_CHANNEL_DETAILS_CHANNEL_TYPE = 2;

        /// <summary>Parameter ID of the ID of the module that holds the channel.</summary>
        public const int AIU_CHANNEL_DETAILS_MODULE_ID = 3;

        /// <summary>Parameter ID of the channel tag name.</summary>
        public const int AIU_CHANNEL_DETAILS_TAG_NAME = 4;

        /// <summary>Parameter ID of the channel custom ID.</summary>
        public const int AIU_CHANNEL_DETAILS_CUSTOM_ID = 5;

        /// <summary>Parameter ID of the channel enabled flag.</summary>
        public const int AIU_CHANNEL_DETAILS_ENABLED = 6;

        /// <summary>Parameter ID of the channel to-be-tested flag.</summary>
        public const int AIU_CHANNEL_DETAILS_TOBETESTED = 7;

        /// <summary>Parameter ID of the configuration-modified flag.</summary>
        public const int AIU_CHANNEL_DETAILS_CONFIGMODIFIED = 8;

        /// <summary>Parameter ID of the configuration-complete flag.</summary>
        public const int AIU_CHANNEL_DETAILS_CONFIGCOMPLETE = 9;

        #endregion PARAMETER IDS

        #region DATA SIZES

        /// <summary>Size in bytes of the channel ID (one byte).</summary>
        public const int AIU_CHANNEL_DETAILS_CHANNEL_ID_SIZE = 1;

        /// <summary>Size in bytes of the channel type (UInt16).</summary>
        public const int AIU_CHANNEL_DETAILS_CHANNEL_TYPE_SIZE = 2;

        /// <summary>Size in bytes of the module ID (UInt16).</summary>
        public const int AIU_CHANNEL_DETAILS_MODULE_ID_SIZE = 2;

        /// <summary>Size in bytes of the tag name: 31 UTF-16 characters.</summary>
        public const int AIU_CHANNEL_DETAILS_TAG_NAME_SIZE = 62;

        /// <summary>Size in bytes of the custom ID: 21 UTF-16 characters.</summary>
        public const int AIU_CHANNEL_DETAILS_CUSTOM_ID_SIZE = 42;

        /// <summary>Size in bytes of the enabled flag.</summary>
        public const int AIU_CHANNEL_DETAILS_ENABLED_SIZE = 1;

        /// <summary>Size in bytes of the to-be-tested flag.</summary>
        public const int AIU_CHANNEL_DETAILS_TOBETESTED_SIZE = 1;

        #endregion DATA SIZES

        #region VALUES

        /// <summary>First data byte the controller answers for a parameter that has no valid value.</summary>
        public const int INVALID_PARAMETER_VALUE = 255;

        #endregion VALUES
    }
}
