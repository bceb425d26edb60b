/*
 * Value-type message carrying the reward data of a finished run; the constructor only stores it.
 */
using CyviLix.PSG.Runtime.Meta.SessionRewards.DTO;

namespace CyviLix.PSG.Runtime.Core.DTO
{
    public struct RunCompletedEvent
    {
        public SessionRewardData RewardData;
        
        public RunCompletedEvent(SessionRewardData data)
        {
            RewardData = data;
        }
    }
}
