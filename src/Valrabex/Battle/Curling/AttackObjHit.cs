/*
 * Requests a small DarkBall at this object's position each time a "tama"-tagged object touches it.
 * A physical collision passes on the contact's relative velocity. A trigger overlap uses a fixed,
 * slow downward velocity of (0, −0.2). The stay and exit callbacks do nothing, so each touch gives
 * one request, on entry.
 */
using UnityEngine;
using Torrario.Common;


namespace Valrabex.Battle.Curling
{
        public class AttackObjHit : TorrarioGameObject
        {
        protected float m_Wait;
        private int m_PosIndex;
        protected float m_Scale;

        public AttackObjHit() { }
        public void Init( uint idx )
        {
            m_Wait = (float)idx * 2;
            m_Scale = 0.0f;
            m_PosIndex = 0;
        }

        void Awake() { }
        void Update() { }

        void FixedUpdate()
        {
        }

        void OnCollisionEnter2D( Collision2D coll )
        {
            if( coll.gameObject.tag.Equals( "tama" ) == true)
            {
                // Collision2D.relativeVelocity is the velocity of the two bodies relative to each
                // other, so the ball takes on how hard the hit was.
                DarkBall.Request( DarkBall.eTYPE.S, GetPosition(), GetWorldPosition(), coll.relativeVelocity );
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
            if( coll.gameObject.tag.Equals( "tama" ) == true)
            {
                Vector2 vel = new Vector2(0.0f, -0.2f );
                DarkBall.Request( DarkBall.eTYPE.S, GetPosition(), GetWorldPosition(), vel );
            }
        }

        void OnTriggerStay2D( Collider2D coll )
        {

        }

        void OnTriggerExit2D( Collider2D coll )
        {

        }
    }
}
