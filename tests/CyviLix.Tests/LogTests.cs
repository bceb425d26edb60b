/*
 * Checks the Log helpers by capturing what they write to the console: tagged loggers prefix their
 * lines, and the Builder pool lends a packer, writes it and takes it back.
 */
using System;
using System.IO;
using CyviLix.PSG.Runtime.Utilities.Logging;
using Xunit;

namespace CyviLix.Tests
{
    public class LogTests : World
    {
        private static string Capture(Action write)
        {
            // The finally block restores Console.Out even if the write throws.
            var old = Console.Out;
            var text = new StringWriter();
            Console.SetOut(text);
            try { write(); }
            finally { Console.SetOut(old); }
            return text.ToString();
        }

        [Fact]
        public void LoggersWriteUnderTheirTags()
        {
            var text = Capture(() =>
            {
                Log.Boot.Info("x");
                Log.Battle.Info("hit");
                Log.Default.Info("plain");
            });

            // Every line ends with a newline, so the split leaves an empty last element.
            Assert.Equal(new[] { "[BOOT] x", "[BATTLE] hit", "plain", "" }, text.Split(Environment.NewLine));
        }

        [Fact]
        public void BuilderWritesAPackerThroughItsLoggerAndTakesItBackCleared()
        {
            var packer = Log.Builder.Get();
            packer.AppendFormat("{0} of {1}", 3, 5);

            var text = Capture(() => Log.Builder.Write(packer));

            Assert.Equal("3 of 5" + Environment.NewLine, text);
            Assert.Equal(0, packer.Length);
            // Write clears the packer and returns it, so the next Get hands back the same
            // instance.
            Assert.Same(packer, Log.Builder.Get());
        }
    }
}
