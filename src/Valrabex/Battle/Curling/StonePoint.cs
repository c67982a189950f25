/*
 * Runs a score popup through three states: ACTIVE pops the number in, UP lifts it, and MOVE flies
 * it on a looping path to the Status info meter. StoneCollision fills m_Idx, m_Point and
 * m_PointTicket right after AddComponent, before Start runs. FromComboDisp must likewise be called
 * before Start to skip the pop-in. On arrival, a normal popup with the final index, or any combo
 * popup, sets its Status end flag before the object is destroyed.
 */
namespace Valrabex.Battle.Curling
{
    using Valrabex.Common;
    using Torrario.Common;
    using UnityEngine;

    /// <summary>
    /// Flying score number: grows in, rises, then arcs to the info meter, where it raises Status
    /// life and returns its ticket.
    /// </summary>
    public class StonePoint : TorrarioGameObject
    {
        public uint m_Idx;
        public long m_Point;
        public Status.PointTicket m_PointTicket;
        private float m_Wait;
        private bool m_bFromComboDisp;
        private eSEQ m_Seq;
        private Vector3 m_BasePos;
        private Vector3 m_ToPos;
        private float m_MoveT;
        private float m_MoveVecX;
        private float m_MoveTX;
        private float m_NumScale;

        private void Start()
        {
            this.m_NumScale = 0f;
            // A normal popup waits 30 in ACTIVE and 30 in UP; a combo popup waits 0 in both,
            // starts at full size and plays no sound.
            this.m_Wait = 30f;

            if (this.m_bFromComboDisp)
            {
                this.m_Wait = 0;
                this.m_NumScale = 1f;
            }
            else
            {
                Valrabex.Common.Sound.SE_BATTLE_STONE_POINT();
            }
            this.m_Seq = eSEQ.ACTIVE;
            DrawNum number = DrawNum.Create(base.transform.gameObject, "number_", DrawNum.eALIGN.CENTER);
            number.SetNum(m_Point);
            number.SetPositionXYZ(0f, 0f, -1f);
            SetScale(m_NumScale);
            // Particle effect at the popup, slightly in front, destroyed after its main duration.
            GameObject original = ResourceManager.GetObject("effect_Particle_UP");
            GameObject target = UnityEngine.Object.Instantiate<GameObject>(original);
            Vector3 worldPosition = base.GetWorldPosition();
            target.transform.position = new Vector3(worldPosition.x, worldPosition.y, worldPosition.z - 0.02f);
            ParticleSystem particleSys = target.GetComponent<ParticleSystem>();
            UnityEngine.Object.Destroy(target, particleSys.main.duration);
        }

        private void AddPosition(float x, float y)
        {
            Vector3 position = this.transform.position;
            position.x += x;
            position.y += y;
            this.transform.position = position;
        }

        private void Awake()
        {
        }

        public void FromComboDisp()
        {
            this.m_bFromComboDisp = true;
        }

        private void Update()
        {
            switch (this.m_Seq)
            {
                case eSEQ.ACTIVE:
                    // Grows m_NumScale (t) to 1 and shows t + 2·sin(πt): t 0.5 gives 2.5 and t 1
                    // gives 1, so the number overshoots, then settles.
                    this.m_NumScale += TorrarioSystem.FrameT(0.05f);
                    if(this.m_NumScale >= 1.0f)
                    {
                        this.m_NumScale = 1f;
                    }
                    float s = Mathf.Sin(Mathf.PI * this.m_NumScale);
                    float scale = this.m_NumScale + (s * 2);
                    SetScale(scale);
                    this.m_Wait -= TorrarioSystem.FrameT(1f);
                    if (this.m_Wait <= 0f)
                    {
                        this.m_Wait = 30f;
                        if (this.m_bFromComboDisp)
                        {
                            this.m_Wait = 0;
                        }
                        this.m_Seq = eSEQ.UP;
                    }
                    break;

                case eSEQ.UP:

                    this.AddPosition(0f, 0.01f);
                    this.m_Wait -= TorrarioSystem.FrameT(1f);
                    if (this.m_Wait <= 0f)
                    {
                        this.m_BasePos = this.transform.position;
                        this.m_ToPos = Status.GetInfoMeterPosition();
                        Vector2 pareaPos = Status.GetPareaPos();
                        // The loop swings 0.68 sideways: toward negative x when the parea is to
                        // the right of the popup, otherwise toward positive x.
                        this.m_MoveVecX = 0.68f;
                        if (pareaPos.x > this.m_BasePos.x)
                        {
                            this.m_MoveVecX = -this.m_MoveVecX;
                        }
                        this.m_MoveT = 0f;
                        this.m_MoveTX = 1f;
                        this.m_Seq = eSEQ.MOVE;
                    }

                    break;

                case eSEQ.MOVE:
            {
                // t goes from 0 to 1 in FrameT(0.02f) steps; the base path eases out with g =
                // sin(t·90°), so half of t covers about 71% of the way.
                this.m_MoveT += TorrarioSystem.FrameT(0.02f);
                        if (this.m_MoveT >= 1f)
                        {
                            this.m_MoveT = 1f;
                        }
                        float g = Mathf.Sin((Mathf.Deg2Rad * (this.m_MoveT * 90f)));
                        Vector3 position = (this.m_ToPos * g) + (this.m_BasePos * (1f - g));
                        // A full sine over t adds the loop: at t 0.25 the popup is 0.68 below the
                        // path and shifted sideways by 0.68 times m_MoveTX, and at t 1 the offset
                        // returns to 0, so it lands on m_ToPos.
                        float loop = Mathf.Sin((Mathf.Deg2Rad * (this.m_MoveT * 360f)));
                        position.x += (loop * this.m_MoveVecX) * this.m_MoveTX;
                        position.y -= loop * 0.68f;

                        // The x scale narrows over the last quarter of t: t 0.875 gives 0.6 and t
                        // 1 gives 0.2.
                        if (this.m_MoveT >= 0.75f)
                        {
                            float scaleX = this.m_MoveT - 0.75f;
                            if (scaleX > 0f)
                            {
                                scaleX = 1f - ((scaleX / 0.25f) * 0.8f);
                                this.SetScaleX(scaleX);
                            }
                        }
                        // The sideways swing fades over time, down to a floor of 0.25 of
                        // m_MoveVecX.
                        this.m_MoveTX -= TorrarioSystem.FrameT( 0.015f);
                        if (this.m_MoveTX < 0.25f)
                        {
                            this.m_MoveTX = 0.25f;
                        }
                        this.SetPosition(position);
                        // Only a normal popup whose index equals Status.m_StonePointFinalIdx sets
                        // m_AddPointDispAnimeEnd; a combo popup sets m_ComboDispOver instead.
                        if (this.m_MoveT >= 1f)
                        {
                            Status.AddLife((uint)m_Point);
                            if (this.m_bFromComboDisp == false)
                            {
                                if (m_Idx == Status.m_StonePointFinalIdx)
                                {
                                    Status.m_AddPointDispAnimeEnd = true;
                                }
                            }
                            else
                            {
                                Status.m_ComboDispOver = true;
                            }
                            // The ticket goes back to Status before the arrival effect is spawned
                            // at info depth and the popup is destroyed.
                            Status.RecoveryPointTicket(this.m_PointTicket);

                            GameObject original = ResourceManager.GetObject("effect_UP");
                            GameObject target = UnityEngine.Object.Instantiate<GameObject>(original);
                            Vector3 worldPosition = base.GetWorldPosition();
                            target.transform.position = new Vector3(worldPosition.x, worldPosition.y, Valrabex.Common.DispPriority.INFO - 0.02f);
                            ParticleSystem particleSys = target.GetComponent<ParticleSystem>();
                            UnityEngine.Object.Destroy(target, particleSys.main.duration);

                            UnityEngine.Object.Destroy(base.gameObject);
                        }
                        break;
            }
            }
        }
        private enum eSEQ
        {
            ACTIVE,
            UP,
            MOVE
        }
    }
}
