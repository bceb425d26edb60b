/*
 * Empty class that CoreScope registers as a singleton.
 */
namespace CyviLix.PSG.Runtime.Core.SessionController
{
    public class SessionController
    {
    }
}
