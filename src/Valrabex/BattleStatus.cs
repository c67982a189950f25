/*
 * Holds battle-wide values in a single instance that is created on first access: a coin count, a
 * round counter and the current friend data. Init resets both counters to 0 but leaves the friend
 * data unchanged. AddCoinCount and AddRound each add NData.m_n1 to their counter.
 */
using Torrario.Common;

namespace Valrabex
{
    public sealed class BattleStatus
    {
        private static BattleStatus mInstance;
        private BattleStatus() { }

        public static BattleStatus Instance
        {
            get
            {
                // Created on first use, so every caller after that shares the same counters and
                // friend data.
                if (mInstance == null)
                {
                    mInstance = new BattleStatus();
                }

                return mInstance;
            }
        }

        public void  Init()
        {
            m_CoinCount.Set( 0 );
            // The friend data is not cleared here, so a SetFriendData call from before Init still
            // holds.
            m_Round.Set( 0 );           
        }

        public void AddCoinCount()
        {
            m_CoinCount.Add( Valrabex.GameData.NData.m_n1 );
        }

        public TorrarioEIData GetCoinCount()
        {
            return( m_CoinCount );
        }


        public void AddRound()
        {
            m_Round.Add( Valrabex.GameData.NData.m_n1 );
        }

        public TorrarioEIData GetRound()
        {
            return( m_Round );
        }

        public void SetFriendData( Valrabex.GameData.FriendData friendData )
        {
            m_FriendData = friendData;
        }

        public Valrabex.GameData.FriendData GetFriendData()
        {
            return( m_FriendData );
        }

        private Valrabex.GameData.FriendData m_FriendData;

        private TorrarioEIData m_CoinCount = new TorrarioEIData();
        private TorrarioEIData m_Round = new TorrarioEIData();
    }
}
