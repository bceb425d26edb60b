/*
 * Declares asynchronous load steps awaited through UniTask, either parameterless or taking one
 * contravariant argument.
 */
using Cysharp.Threading.Tasks;

namespace CyviLix.PSG.Runtime.Utilities
{
    public interface ILoadUnit
    {
        public UniTask Load();
    }

    public interface ILoadUnit<in T>
    {
        public UniTask Load(T param);
    }
}
