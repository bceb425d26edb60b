/*
 * Shared static loggers, one per tag. Default carries an empty tag, and Builder wraps its own
 * logger, which also has an empty tag.
 */
namespace CyviLix.PSG.Runtime.Utilities.Logging
{
    public static class Log
    {
        public static readonly TagLog Default = new(string.Empty);
        public static readonly TagLog Loading = new TagLog("LOADING");
        public static readonly TagLog Boot = new TagLog("BOOT");
        public static readonly TagLog Meta = new TagLog("META");
        public static readonly TagLog Battle = new TagLog("BATTLE");

        public static readonly BuilderLogPool Builder = new(new TagLog(string.Empty), 5);
    }
}
