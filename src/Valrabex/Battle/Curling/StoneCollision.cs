/*
 * Tracks which scoring rings (CollR, CollY, CollG, CollB, CollW) the stone's collTarget overlaps,
 * and plays out its score. Trigger enter and stay set one flag per ring, matched by collider name,
 * and exit clears it, so several flags can be true at once; Stone reads them through HitR and the
 * similar getters. Stone.PointCheck calls SetPoint with the base point, popup count and level.
 * AddPoint or MissDisp then sets a start delay from the index, and Update spawns StonePoint
 * popups, or one MissDisp marker, as each wait runs out.
 */
namespace Valrabex.Battle.Curling
{
    using Torrario.Common;
    using System;
    using UnityEngine;

    public class StoneCollision : MonoBehaviour
    {
        /// <summary>
        /// Base point copied in by SetPoint; its value becomes each popup's number and is added to
        /// the Status score once per popup.
        /// </summary>
        private TorrarioEIData m_Point = new TorrarioEIData();
        private uint m_Idx;
        private bool m_MisDisp;
        private bool m_IsErase;
        /// <summary>
        /// Point shown by each popup; nonzero while popups remain, and set to 0 when m_Count runs
        /// out.
        /// </summary>
        private uint m_AddPoint;
        /// <summary>
        /// Countdown to the next spawn, shared by popups and the miss marker; it starts at idx*30,
        /// so entries with later indexes play later.
        /// </summary>
        private float m_AddPointWait;
        private Status.PointTicket m_PointTicket;
        private uint m_Level;
        /// <summary>
        /// Gap between popups: 8 after SetPoint, 0.3 less after each spawn, never below 2.
        /// </summary>
        private float m_PointWaitSet;
        /// <summary>
        /// Popups left to spawn, set to the ring multiplier by SetPoint.
        /// </summary>
        private uint m_Count;
        private int m_Po;
        private bool bHitG;
        private bool bHitY;
        private bool bHitW;
        private bool bHitR;
        private bool bHitB;
        /// <summary>
        /// Last ring collider entered; it is reset to null on every trigger enter, so entering a
        /// trigger that is not a ring clears it.
        /// </summary>
        private GameObject m_HitObject;
        private void Start()
        {
            this.m_MisDisp = false;
            this.m_IsErase = false;
            this.m_AddPoint = 0;
            this.m_AddPointWait = 0;
        }

        private void Awake()
        {
        }

        private void Update()
        {
            if (this.m_AddPoint > 0)
            {
                if (this.m_AddPointWait > 0f)
                {
                    this.m_AddPointWait -= TorrarioSystem.FrameT(1f);
                }
                else
                {
                    this.m_AddPointWait = this.m_PointWaitSet;
                    // Each spawn places a StonePoint near the stone, offset at random by up to
                    // 0.16 on x and y, carrying the index, point and ticket.
                    GameObject target = new GameObject("StonePoint");
                    StonePoint stonePoint = target.AddComponent<StonePoint>();
                    
                    Vector3 position = new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z);
                    position.x += ((UnityEngine.Random.value * 32f) - 16f) / 100f;
                    position.y += ((UnityEngine.Random.value * 32f) - 16f) / 100f;
                    stonePoint.transform.position = position;
                    stonePoint.m_Idx = this.m_Idx;
                    stonePoint.m_Point = this.m_AddPoint;
                    stonePoint.m_PointTicket = this.m_PointTicket;
                    // Score is added when a popup spawns, not when it lands.
                    Status.ScAdd(this.m_Point);
                    m_Po++;
                    // Gaps shrink from 8 to 7.7, 7.4 and so on, down to a floor of 2, so the later
                    // popups of a high-multiplier ring come faster.
                    m_PointWaitSet -= 0.3f;
                    if (m_PointWaitSet <= 2f) m_PointWaitSet = 2f;
                    // After the last of m_Count spawns, m_AddPoint goes to 0, and IsPointAdd turns
                    // false once no miss marker is pending.
                    if ((this.m_Count-=1) <= 0)
                    {
                        this.m_AddPoint = 0;
                    }
                }
            }
            if (this.m_MisDisp)
            {
                if (this.m_AddPointWait > 0f)
                {
                    this.m_AddPointWait -= TorrarioSystem.FrameT(1f);
                }
                else
                {
                    // A miss spawns one MissDisp at the stone, then clears the flag.
                    GameObject target = new GameObject("MissDisp");
                    MissDisp missDisp = target.AddComponent<MissDisp>();
                    missDisp.transform.position = this.transform.position;
                    missDisp.m_Idx = this.m_Idx;
                    missDisp.m_PointTicket = this.m_PointTicket;
                    this.m_MisDisp = false;
                }
            }
        }

        /// <summary>
        /// Starts the popups for a scored stone from the point SetPoint stored, so SetPoint must
        /// come first; idx 2 waits 60 before the first popup.
        /// </summary>
        public void AddPoint(uint idx, Status.PointTicket pt)
        {
            this.m_Idx = idx;
            this.m_AddPointWait = (int) (idx * 30);
            this.m_PointTicket = pt;
            this.m_AddPoint = (uint) this.m_Point.Get();
        }

        private void FixedUpdate()
        {
        }

        /// <summary>
        /// Level stored by SetPoint and not changed afterwards.
        /// </summary>
        public uint GetPointOfLevel()
        {
            return this.m_Level;
        }

        public bool HitB()
        {
            return this.bHitB;
        }

        public bool HitG()
        {
            return this.bHitG;
        }

        /// <summary>
        /// True only when no ring flag is set.
        /// </summary>
        public bool HitMiss()
        {
            return (((!this.bHitG && !this.bHitY) && !this.bHitW) && (!this.bHitR && !this.bHitB));
        }

        public bool HitR()
        {
            return this.bHitR;
        }

        public bool HitW()
        {
            return this.bHitW;
        }

        public bool HitY()
        {
            return this.bHitY;
        }

        public bool IsErase()
        {
            return this.m_IsErase;
        }

        /// <summary>
        /// Reports true while point popups or the miss marker are still to come; the wait
        /// countdown alone can't tell, as the spawn branch resets it to the nonzero m_PointWaitSet.
        /// </summary>
        public bool IsPointAdd()
        {
            if (this.m_AddPoint > 0 || this.m_MisDisp)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same delay rule as AddPoint (idx 1 waits 30), but it shows a single miss marker.
        /// </summary>
        public void MissDisp(uint idx, Status.PointTicket pt)
        {
            this.m_Idx = idx;
            this.m_AddPointWait = (int) (idx * 30);
            this.m_PointTicket = pt;
            this.m_MisDisp = true;
        }

        private void OnCollisionEnter2D(Collision2D coll)
        {
        }

        private void OnCollisionExit2D(Collision2D coll)
        {
        }

        private void OnCollisionStay2D(Collision2D coll)
        {
        }

        /// <summary>
        /// Sets the flag for the ring named by the collider and keeps the other flags, so
        /// overlapping rings all count.
        /// </summary>
        private void OnTriggerEnter2D(Collider2D coll)
        {
            m_HitObject = null;
            if (coll.gameObject.name == "CollY")
            {
                this.bHitY = true;
                m_HitObject = coll.gameObject;
            }
            if (coll.gameObject.name == "CollW")
            {
                this.bHitW = true;
                m_HitObject = coll.gameObject;
            }
            if (coll.gameObject.name == "CollG")
            {
                this.bHitG = true;
                m_HitObject = coll.gameObject;
            }
            if (coll.gameObject.name == "CollR")
            {
                this.bHitR = true;
                m_HitObject = coll.gameObject;
            }
            if (coll.gameObject.name == "CollB")
            {
                this.bHitB = true;
                m_HitObject = coll.gameObject;
                
            }
        }

        /// <summary>
        /// Clears only the flag of the ring being left.
        /// </summary>
        private void OnTriggerExit2D(Collider2D coll)
        {
            if (coll.gameObject.name == "CollY")
            {
                this.bHitY = false;
            }
            if (coll.gameObject.name == "CollW")
            {
                this.bHitW = false;
            }
            if (coll.gameObject.name == "CollG")
            {
                this.bHitG = false;
            }
            if (coll.gameObject.name == "CollR")
            {
                this.bHitR = false;
            }
            if (coll.gameObject.name == "CollB")
            {
                this.bHitB = false;
            }
        }

        /// <summary>
        /// Sets the flag again, on each physics step, for every ring still overlapped.
        /// </summary>
        private void OnTriggerStay2D(Collider2D coll)
        {
            if (coll.gameObject.name == "CollY")
            {
                this.bHitY = true;
            }
            if (coll.gameObject.name == "CollW")
            {
                this.bHitW = true;
            }
            if (coll.gameObject.name == "CollG")
            {
                this.bHitG = true;
            }
            if (coll.gameObject.name == "CollR")
            {
                this.bHitR = true;
            }
            if (coll.gameObject.name == "CollB")
            {
                this.bHitB = true;
            }
        }

        public void SetErase()
        {
            this.m_IsErase = true;
        }

        /// <summary>
        /// Prepares a popup run: copies the base point, sets the popup count and level, resets the
        /// gap to 8 and drops the old ticket. AddPoint then sets the start delay and the new
        /// ticket.
        /// </summary>
        public void SetPoint(TorrarioEIData po, uint cnt, uint level)
        {
            this.m_AddPointWait = 0f;
            this.m_PointWaitSet = 8f;
            this.m_PointTicket = null;
            this.m_Po = 0;
            this.m_Point.Copy(po);
            this.m_Count = cnt;
            this.m_Level = level;
        }
    }
}
