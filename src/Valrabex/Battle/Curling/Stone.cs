/*
 * Runs one curling stone: it shows a power marker and point number for the current stone level,
 * turns a launch velocity into Rigidbody2D motion, and scores itself from the ring flags of a
 * child StoneCollision. Start caches the rigidbody, its mass and drag, the power objects and their
 * trail times. After that, Update polls Status for level changes and runs the erase sequence,
 * while FixedUpdate adds vertical gravity and eases drag once the stone is slow. Move, or IsMove
 * seeing speed, sets m_MoveCheck, which turns on the trails and the gravity step. PointCheck reads
 * the ring flags, loads the StoneCollision with the score and popup count, and reports the stone
 * to Status.
 */
namespace Valrabex.Battle.Curling
{
    using Valrabex.Common;
    using Torrario.Common;
    using UnityEngine;

    public class Stone : TorrarioGameObject
    {
        /// <summary>
        /// Base point of the last PointCheck, reset to 0 at the start of each check; it is copied
        /// into StoneCollision and into the returned score.
        /// </summary>
        private TorrarioEIData m_Point = new TorrarioEIData();
        private Vector2 m_MoveVelocity;
        /// <summary>
        /// 0 until Move or IsMove sets it to 1; it gates the trail restore in Update and the
        /// gravity step in FixedUpdate.
        /// </summary>
        private int m_MoveCheck;
        /// <summary>
        /// Slot i holds the trail of power object i, and m_TrTime[i] holds its configured trail
        /// time, which Start zeroes and Update puts back once the stone moves.
        /// </summary>
        private TrailRenderer[] m_Tr = new TrailRenderer[4];
        private float[] m_TrTime = new float[4];
        private GameObject[] m_PowObj = new GameObject[4];
        /// <summary>
        /// Rigidbody mass read in Start before it is replaced with 4000; Move and the gravity step
        /// put it back.
        /// </summary>
        private float m_Mass;
        /// <summary>
        /// Added to velocity.y on every physics step while m_MoveCheck is 1; 0 turns the step off.
        /// </summary>
        public float m_VGravity;
        /// <summary>
        /// Speed at or below which drag is stepped toward m_ChangeDrag by m_ChangeDragAdd on each
        /// physics step; 0 turns this off.
        /// </summary>
        public float m_DragChangeVelocity;
        private StoneCollision m_StoneColl;
        /// <summary>
        /// Stone level last read from Status; it picks the shown power object and feeds GetPoint.
        /// </summary>
        private int m_StoneLV;
        public float m_ChangeDrag;
        public float m_ChangeDragAdd;
        /// <summary>
        /// Working drag, starting from the rigidbody's own drag, that FixedUpdate moves toward
        /// m_ChangeDrag and writes back.
        /// </summary>
        private float m_Drag;
        private Rigidbody2D m_RB;
        private eSEQ m_Seq;
        /// <summary>
        /// Countdown set to 10 by a powball trigger; new powball entries are ignored until it is
        /// exactly 0 again.
        /// </summary>
        private float m_ColWait;
        private DrawNum m_PowNum;

        private void Start()
        {
            this.m_MoveCheck = 0;
            this.m_StoneLV = 0;
            this.m_ColWait = 0f;
            this.m_MoveVelocity.x = 0f;
            this.m_MoveVelocity.y = 0f;
            Rigidbody2D rb = base.GetComponent<Rigidbody2D>();
            this.m_Mass = rb.mass;
            // Until the stone is moved, its mass stays at 4000, so contacts barely push the
            // resting stone; Move or the gravity step restores m_Mass.
            rb.mass = 4000f;
            this.m_Drag = rb.drag;
            this.m_RB = rb;
            // The prefab needs a collTarget child carrying a StoneCollision, whose ring flags
            // drive all scoring here.
            GameObject collTarget = base.transform.Find("collTarget").gameObject;
            this.m_StoneColl = collTarget.GetComponent<StoneCollision>();
            // Up to four optional power objects, one per level 0 to 3; a missing one stays null
            // and is skipped below.
            Transform child = base.transform.Find("Utama00");
            if (child != null)
            {
                this.m_PowObj[0] = child.gameObject;
            }
            child = base.transform.Find("Utama01");
            if (child != null)
            {
                this.m_PowObj[1] = child.gameObject;
            }
            child = base.transform.Find("Utama02");
            if (child != null)
            {
                this.m_PowObj[2] = child.gameObject;
            }
            child = base.transform.Find("Utama03");
            if (child != null)
            {
                this.m_PowObj[3] = child.gameObject;
            }
            for (int i = 0; i < 4; i++)
            {
                if (this.m_PowObj[i] != null)
                {
                    this.m_PowObj[i].SetActive(false);
                    this.m_Tr[i] = this.m_PowObj[i].GetComponent<TrailRenderer>();
                    if (this.m_Tr[i] != null)
                    {
                        this.m_TrTime[i] = this.m_Tr[i].time;
                        // A zero trail time keeps the trail from drawing while the stone is
                        // placed; Update puts the stored time back once m_MoveCheck is set.
                        this.m_Tr[i].time = 0f;
                    }
                }
            }
            // The level starts at 0, so only the first power object is shown at start.
            if (this.m_PowObj[this.m_StoneLV] != null)
            {
                this.m_PowObj[this.m_StoneLV].SetActive(true);
            }
            uint point = this.GetPoint();
            // The number is drawn on this object slightly in front (z -0.001), starting at
            // GetPoint's value, which is 5 at level 0.
            this.m_PowNum = DrawNum.Create(base.transform.gameObject, "number_ub", DrawNum.eALIGN.CENTER);
            this.m_PowNum.SetNum(point);
            this.m_PowNum.SetPositionXYZ(0f, 0f, -0.001f);
            this.m_Seq = eSEQ.MAIN;
        }

        private void Awake()
        {
        }

        /// <summary>
        /// Clamps the level to 3, the last of the four power-object slots, so level 5 gives slot 3.
        /// </summary>
        private int GetLv()
        {
            int index = this.m_StoneLV;
            if (index >= 3)
            {
                index = 3;
            }
            return index;
        }

        private void Update()
        {
            if (this.m_MoveCheck > 0)
            {
                // Only a trail still at time 0 gets its stored time back, so each trail is
                // restored once after moving starts.
                for (int i = 0; i < 4; i++)
                {
                    if (((this.m_Tr[i] != null) && (this.m_Tr[i].time == 0f)) && (this.m_MoveCheck > 0))
                    {
                        this.m_Tr[i].time = this.m_TrTime[i];
                    }
                }
            }
            if (this.m_ColWait > 0f)
            {
                this.m_ColWait -= TorrarioSystem.FrameT(1f);
                // Clamped to exactly 0 because OnTriggerEnter2D accepts a new powball only when
                // m_ColWait == 0.
                if (this.m_ColWait <= 0f)
                {
                    this.m_ColWait = 0f;
                }
            }
            switch (this.m_Seq)
            {
                case eSEQ.MAIN:
                    // Polls the shared Status level every frame; on a change it hides the old
                    // power object, shows the new one and redraws the point number.
                    if (this.m_StoneLV != Valrabex.Battle.Curling.Status.GetStoneLv())
                    {
                        int index = this.GetLv();
                        // Levels 3 and above share slot 3, so that object is not hidden here when
                        // the level changes from such a level.
                        if (index < 3)
                        {
                            this.m_PowObj[index].SetActive(false);
                        }
                        this.m_StoneLV = Valrabex.Battle.Curling.Status.GetStoneLv();
                        index = this.GetLv();
                        this.m_PowObj[index].SetActive(true);
                        uint point = this.GetPoint();
                        this.m_PowNum.SetNum(point);
                    }
                    break;

                case eSEQ.ERASE:
                    // Runs once: it deactivates the stone, marks its StoneCollision as erased,
                    // then parks in EXIT, where Update does nothing more.
                    this.SetActive(false);
                    this.m_StoneColl.SetErase();
                    this.m_Seq = eSEQ.EXIT;
                    break;
            }
        }
        
        private void FixedUpdate()
        {
            // After Move, adds m_VGravity to the vertical velocity on every physics step and puts
            // the recorded mass back.
            if ((this.m_VGravity != 0f) && (this.m_MoveCheck == 1))
            {
                Vector2 velocity = this.m_RB.velocity;
                this.m_RB.mass = this.m_Mass;
                velocity.y += this.m_VGravity;
                this.m_RB.velocity = velocity;
            }
            if (this.m_DragChangeVelocity != 0f)
            {
                Vector2 velocity = this.m_RB.velocity;
                float magnitude = velocity.magnitude;
                if (magnitude != 0f)
                {
                    if (magnitude < 0f)
                    {
                        magnitude = -magnitude;
                    }
                    // Under the threshold, drag moves by m_ChangeDragAdd toward m_ChangeDrag from
                    // either side and is clamped there: drag 0.5, target 2 and step 0.1 give 0.6,
                    // 0.7, and so on up to 2.
                    if (magnitude <= this.m_DragChangeVelocity)
                    {
                        if (this.m_Drag > this.m_ChangeDrag)
                        {
                            this.m_Drag -= this.m_ChangeDragAdd;
                            if (this.m_Drag <= this.m_ChangeDrag)
                            {
                                this.m_Drag = this.m_ChangeDrag;
                            }
                        }
                        else
                        {
                            this.m_Drag += this.m_ChangeDragAdd;
                            if (this.m_Drag >= this.m_ChangeDrag)
                            {
                                this.m_Drag = this.m_ChangeDrag;
                            }
                        }
                        this.m_RB.drag = this.m_Drag;
                    }
                }
            }
        }

        private void OnCollisionEnter2D(Collision2D coll)
        {
            // Plays the hit sound for every collision, whatever was hit.
            Valrabex.Common.Sound.SE_BATTLE_STONE_HIT();
        }

        private void OnCollisionExit2D(Collision2D coll)
        {
        }

        private void OnCollisionStay2D(Collision2D coll)
        {
        }

        /// <summary>
        /// Ring multiplier with no side effects, using the same priority as PointCheck when several
        /// flags are set: R 9, Y 4, G 3, B 2, W 1, none 0.
        /// </summary>
        public TorrarioEIData GetPointMultiple()
        {
            TorrarioEIData data;
            if (this.m_StoneColl.HitR())
            {
                data = new TorrarioEIData(9);
            }
            else if (this.m_StoneColl.HitY())
            {
                data = new TorrarioEIData(4);
            }
            else if (this.m_StoneColl.HitG())
            {
                data = new TorrarioEIData(3);
            }
            else if (this.m_StoneColl.HitB())
            {
                data = new TorrarioEIData(2);
            }
            else if (this.m_StoneColl.HitW())
            {
                data = new TorrarioEIData(1);
            }
            else
            {
                data = new TorrarioEIData(0);
            }
            return data;
        }

        public float GetMovePow()
        {
            Rigidbody2D rb = base.GetComponent<Rigidbody2D>();
            return rb.velocity.magnitude;
        }

        /// <summary>
        /// Stone power from game data times the level capped at 6, plus 5: power 10 gives 25 at
        /// level 2, 65 at level 8, and 5 at level 0.
        /// </summary>
        public uint GetPoint()
        {
            uint point = Valrabex.GameData.Manage.GetStonePower();
            uint level = (uint) this.m_StoneLV;
            if (level >= 6)
            {
                level = 6;
            }
            point *= level;
            return point + 5;
        }

        /// <summary>
        /// The first set flag in the order R, Y, G, B, W picks a multiplier, and SetPoint hands
        /// StoneCollision the base point with that multiplier as its popup count. The result is
        /// base point times multiplier, so 25 on Y gives 100; on a miss it stays a freshly
        /// constructed TorrarioEIData.
        /// </summary>
        public TorrarioEIData PointCheck()
        {
            uint point = this.GetPoint();
            uint value = 0;
            this.m_Point.Set((int) value);
            TorrarioEIData result = new TorrarioEIData();
            TorrarioEIData multiple = null;
            if (this.m_StoneColl.HitR())
            {
                value = point;
                this.m_Point.Set((int) value);
                this.m_StoneColl.SetPoint(this.m_Point, 9, (uint) this.m_StoneLV);
                Status.PoitAddR(this.m_StoneColl);
                multiple = new TorrarioEIData(9);
            }
            else if (this.m_StoneColl.HitY())
            {
                value = point;
                this.m_Point.Set((int) value);
                this.m_StoneColl.SetPoint(this.m_Point, 4, (uint) this.m_StoneLV);
                Status.PoitAddY(this.m_StoneColl);
                multiple = new TorrarioEIData(4);
            }
            else if (this.m_StoneColl.HitG())
            {
                value = point;
                this.m_Point.Set((int) value);
                this.m_StoneColl.SetPoint(this.m_Point, 3, (uint) this.m_StoneLV);
                Status.PoitAddG(this.m_StoneColl);
                multiple = new TorrarioEIData(3);
            }
            else if (this.m_StoneColl.HitB())
            {
                value = point;
                this.m_Point.Set((int) value);
                this.m_StoneColl.SetPoint(this.m_Point, 2, (uint) this.m_StoneLV);
                Status.PoitAddB(this.m_StoneColl);
                multiple = new TorrarioEIData(2);
            }
            else if (this.m_StoneColl.HitW())
            {
                value = point;
                this.m_Point.Set((int) value);
                this.m_StoneColl.SetPoint(this.m_Point, 1, (uint) this.m_StoneLV);
                Status.PoitAddW(this.m_StoneColl);
                multiple = new TorrarioEIData(1);
            }
            else
            {
                Status.PoitAddMiss(this.m_StoneColl);
            }
            // Every stone, scoring or not, is passed to PoitAddAll after its ring-specific call.
            Status.PoitAddAll(this.m_StoneColl);
            if (multiple != null)
            {
                result.Copy(this.m_Point);
                result.Mul(multiple);
            }
            return result;
        }

        public StoneCollision GetStoneCollision()
        {
            return this.m_StoneColl;
        }

        /// <summary>
        /// The stone counts as still when both velocity components are within 0.05; a moving stone
        /// also sets m_MoveCheck, which turns on trails and gravity.
        /// </summary>
        public bool IsMove()
        {
            Rigidbody2D rb = base.GetComponent<Rigidbody2D>();
            if ((Mathf.Abs(rb.velocity.x) <= 0.05f) && (Mathf.Abs(rb.velocity.y) <= 0.05f))
            {
                return false;
            }
            this.m_MoveCheck = 1;
            return true;
        }

        /// <summary>
        /// Launch: sets the velocity, restores the recorded mass and flags the stone as moving.
        /// </summary>
        public void Move(Vector2 vec)
        {
            this.m_MoveVelocity = vec;
            this.m_MoveCheck = 1;
            Rigidbody2D rb = base.GetComponent<Rigidbody2D>();
            rb.velocity = this.m_MoveVelocity;
            rb.mass = this.m_Mass;
        }

        private void OnTriggerEnter2D(Collider2D coll)
        {
            if (this.m_ColWait == 0f)
            {
                if (coll.gameObject.tag.Equals("powball"))
                {
                    this.m_ColWait = 10f;
                }
            }
        }

        private void OnTriggerExit2D(Collider2D coll)
        {
        }

        private void OnTriggerStay2D(Collider2D coll)
        {
        }

        /// <summary>
        /// Only sets the state; the deactivation happens on the next Update.
        /// </summary>
        public void EraseStone()
        {
            this.m_Seq = eSEQ.ERASE;
        }

        private enum eSEQ
        {
            INIT,
            MAIN,
            ERASE,
            EXIT
        }
    }
}
