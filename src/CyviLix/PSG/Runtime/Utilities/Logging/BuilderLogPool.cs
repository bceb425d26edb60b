using System.Collections.Generic;

namespace CyviLix.PSG.Runtime.Utilities.Logging
{
    /// <summary>
    /// Hands out LogPackers to compose long lines without new allocations. Write logs a packer's text
    /// through the pool's logger and takes the packer back; the pool grows when it runs dry.
    /// </summary>
    public sealed class BuilderLogPool
    {
        private readonly TagLog _log;
        private readonly Stack<LogPacker> _free = new();

        public BuilderLogPool(TagLog log, int capacity)
        {
            _log = log;
            for (var i = 0; i < capacity; i++)
                _free.Push(new LogPacker());
        }

        public LogPacker Get() => _free.Count > 0 ? _free.Pop() : new LogPacker();

        public void Write(LogPacker packer)
        {
            _log.Info(packer.ToString());
            packer.Clear();
            _free.Push(packer);
        }
    }
}
