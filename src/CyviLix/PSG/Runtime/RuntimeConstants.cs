namespace CyviLix.PSG.Runtime
{
    public static class RuntimeConstants
    {
        public static class FrameRate
        {
            public const int Default = 60;
        }

        /// <summary>
        /// Scene names as they stand in the build settings.
        /// </summary>
        public static class Scenes
        {
            public const string Loading = "Loading";
            public const string Meta = "Meta";
        }
    }
}
