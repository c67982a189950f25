/*
 * Shows a number that starts at 3 and goes back up toward 3 each time a "tama"-tagged object hits
 * it or enters it. When DecCount takes the number below zero, it launches a large DarkBall and
 * resets to 3. Start creates the number display and registers this object through
 * Status.SetAttackObjCount. AddCount and DecCount both need Start to have run first, because m_Num
 * is created there.
 */
using UnityEngine;
using Valrabex.Common;
using Torrario.Common;

namespace Valrabex.Battle.Curling {
    public class AttackObjCount : TorrarioGameObject {
        private DrawNum m_Num;

        protected float m_Wait;
        private int m_PosIndex;
        protected float m_Scale;

        private int m_Count;
        private int m_CountBase;


        public AttackObjCount() { }
        public void Init(uint idx) {
            // Init only stores these values; none of the members in this class read them.
            m_Wait = (float)idx * 2;
            m_Scale = 0f;
            m_PosIndex = 0;
        }
        void Start() {
            base.Start();
            m_CountBase = 3;
            m_Count = m_CountBase;

            m_Num = DrawNum.Create(this.gameObject, "number_count", DrawNum.eALIGN.CENTER);
            m_Num.SetNum(m_Count);
            m_Num.SetPositionXYZ(0f, 0f, -0.01f);

            Status.SetAttackObjCount(this);
        }

        void Awake() { }
        void Update() { }

        void FixedUpdate() {
        }

        void OnCollisionEnter2D( Collision2D coll )
        {
            if( coll.gameObject.tag.Equals( "tama" ) )
            {
                AddCount();
                Sound.SE_BATTLE_HIT_BOBJ_WALL3();
            }
        }

        void OnCollisionStay2D( Collision2D coll )
        {

        }

        void OnCollisionExit2D( Collision2D coll )
        {

        }

        void OnTriggerEnter2D( Collider2D coll )
        {
            if( coll.gameObject.tag.Equals( "tama" ) )
            {
                AddCount();
                Sound.SE_BATTLE_HIT_BOBJ_WALL3();
            }
        }

        void OnTriggerStay2D( Collider2D coll )
        {

        }

        void OnTriggerExit2D( Collider2D coll )
        {

        }

        void AddCount()
        {
            m_Count++;
            // The count is capped at 3, so a hit on a full counter only replays the sound.
            if (m_Count >= 3)
            {
                m_Count = 3;
            }
            m_Num.SetNum(m_Count);
        }

        public void DecCount()
        {
            m_Count--;
            // From 3 it takes four calls: 3→2→1→0, and the fourth takes it to −1. That resets the
            // count to m_CountBase and requests a large DarkBall moving straight down at (0, −1)
            // from this object's position.
            if( m_Count < 0 )
            {
                m_Count = m_CountBase;
                Vector2 vel = new Vector2(0.0f, -1.0f );
                DarkBall.Request( DarkBall.eTYPE.L, GetPosition(), GetWorldPosition(), vel );
            }
            m_Num.SetNum( m_Count );
        }

        public void Clear()
        {
            Destroy( this.gameObject );
        }
    }
}
