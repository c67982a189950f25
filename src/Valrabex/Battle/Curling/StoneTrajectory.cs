namespace Valrabex.Battle.Curling
{
    using Torrario.Common;
    using System;
    using UnityEngine;

    /// <summary>
    /// Aim guide: raycasts the path with up to 4 reflections and animates 17 scrolling markers
    /// along it.
    /// </summary>
    public class StoneTrajectory : TorrarioGameObject
    {
        private Vector2[] m_Pos;
        private Vector2[] m_Dir;
        private RaycastHit2D[] m_Hit;
        private int m_HitMax;
        private LineRenderer[] m_Line;
        private int m_GuidMax;
        private GameObject[] m_GuidObj;
        private eSEQ m_Seq;
        private float m_scr;

        private void Start()
        {
        }

        private void OnDestroy()
        {
            for (var i = 0; i < m_HitMax; i++)
            {
                Destroy(m_Line[i].material);
                Destroy(m_Line[i].gameObject);
            }
            for (var i = 0; i < m_GuidMax; i++)
            {
                Destroy(m_GuidObj[i]);
            }
        }

        //method to init the line and objects
        public void Init()
        {
            m_HitMax = 4;
            this.m_Pos = new Vector2[this.m_HitMax + 1];
            this.m_Dir = new Vector2[this.m_HitMax + 1];
            this.m_Hit = new RaycastHit2D[this.m_HitMax];
            this.m_scr = 0f;
            Array.Clear(this.m_Hit, 0, this.m_Hit.Length);

            this.m_Line = new LineRenderer[this.m_HitMax];
            for (int i = 0; i < this.m_HitMax; i++)
            {
                this.m_Line[i] = new GameObject().AddComponent<LineRenderer>();
                this.m_Line[i].material = new Material(Shader.Find("Sprites/Default"));
                this.m_Line[i].startWidth = 0.1f;
                this.m_Line[i].endWidth = 0.1f;
                this.m_Line[ i].positionCount = 2;
                this.m_Line[ i].enabled = false;
            }

            //Creating the guide objects
            this.m_GuidMax = 17;
            this.m_GuidObj = new GameObject[this.m_GuidMax];
            for (int i = 0; i < this.m_GuidMax; i++)
            {
                GameObject original = ResourceManager.GetObject("lineguid_b");
                GameObject child = UnityEngine.Object.Instantiate<GameObject>(original);
                this.m_GuidObj[i] = child;
                child.SetActive(false);
            }
            this.m_Seq = eSEQ.INIT;
        }

        public static float Vector2Cross(Vector2 lhs, Vector2 rhs)
        {
            return ((lhs.x * rhs.y) - (rhs.x * lhs.y));
        }

        private void Update()
        {
            switch (this.m_Seq)
            {
                case eSEQ.MAIN:
                    break;
                case eSEQ.ERASE:
                    {
                        SetActive(false);
                        break;
                    }
            }
            // 8 units are split across 17 markers for the marker spacing, and scale 3 is split the
            // same way for the per-marker shrink.
            float b = 8;
            float c = 3;
            float num4 = b / m_GuidMax;
            float num5 = c / m_GuidMax;
            float num6 = 0f;
            float num7 = 0f;
            int num8 = 0;
            for (int j = 0; j < this.m_GuidMax; j++)
            {
                this.m_GuidObj[j].SetActive(false);
            }
            for (int iLine = 0; iLine < this.m_HitMax; iLine++)
            {
                m_Line[iLine].enabled = false;
            }
            this.m_scr +=  TorrarioSystem.FrameT(0.03f);
            // m_scr wraps within one spacing so markers seem to scroll along the path without end.
            if (this.m_scr >= num4)
            {
                this.m_scr -= num4;
            }
            float num9 = num5 * (this.m_scr / num4);
            for (int i = 0; i < this.m_HitMax; i++)
            {
                RaycastHit2D hitW = this.m_Hit[i];
                if (hitW.collider != null)
                {
                    Vector3 vector = new Vector3(this.m_Pos[i].x, this.m_Pos[i].y, -9f);
                    Vector3 vector2 = new Vector3(hitW.point.x, hitW.point.y, -9f);
                    this.m_Line[i].SetPosition(0, vector);
                    this.m_Line[i].SetPosition(1, vector2);

                    float num11 = Vector3.Distance(vector, vector2);
                    Vector2 lhs = (Vector2)(vector2 - vector);
                    Vector2 rhs = new Vector2(0f, 1f);
                    float num13 = Vector2.Dot(lhs.normalized, rhs);
                    Vector3 lhs2 = Vector3.Cross((Vector3)lhs, (Vector3)rhs);
                    float num14 = Mathf.Acos(num13);
                    // Angle from +Y in degrees; mirrored to 360 when the cross product is
                    // positive, so the marker points along the segment.
                    float num15 = 57.29578f * num14;
                    if (lhs2.z > 0f)
                    {
                        num15 = 360f - num15;
                    }
                    Quaternion quaternion = Quaternion.Euler(0f, 0f, num15);
                    bool flag = true;
                    while (flag && num8 < this.m_GuidMax)
                    {
                        float t = (num6 + this.m_scr) / num11;
                        Vector3 vector3 = Vector3.Lerp(vector, vector2, t);
                        this.m_GuidObj[num8].SetActive(true);
                        this.m_GuidObj[num8].transform.position = vector3;
                        this.m_GuidObj[num8].transform.localRotation = quaternion;
                        Vector3 vector4 = new Vector3( c - num9,  c - num9,  1f);
                        this.m_GuidObj[num8].transform.localScale = vector4;
                        c -=  num5;
                        num6 +=  num4;
                        num8++;
                        // Leftover distance carries into the next segment so spacing stays even
                        // across bounces.
                        if (num6 >= num11)
                        {
                            num6 -= num11;
                            num7 += num11;
                            flag = false;
                        }
                    }
                    if (num8 >= this.m_GuidMax)
                    {
                        break;
                    }
                }
            }
        }

        public void ResetPositionAndDir()
        {
            Array.Clear(this.m_Hit, 0, this.m_Hit.Length);
        }

        public void SetPositionAndDir(Vector2 pos, Vector2 dir)
        {
            this.m_Pos[0] = pos;
            this.m_Dir[0] = dir;
            Array.Clear(this.m_Hit, 0, this.m_Hit.Length);
            // Segment i+1 starts at hit i reflected off its normal; if a segment hits nothing, the
            // path ends there, as the later entries are from an older aim.
            for (int i = 0; i < this.m_HitMax; i++)
            {
                Vector2 vector = this.m_Pos[i];
                Vector2 vector2 = this.m_Dir[i];
                RaycastHit2D[] hit = Physics2D.RaycastAll( vector, vector2);
                for(var j=0; j<hit.Length; j++)
                {
                    // RaycastAll starting on a surface returns that surface at the origin point;
                    // the origin is skipped so a bounce does not hit its own wall.
                    if (vector != hit[j].point)//Don't count self hit
                    {
                        if (hit[j].collider.tag.Equals("stagecoll") || hit[j].collider.tag.Equals("bobj"))
                        {
                            this.m_Hit[i] = hit[j];
                            Vector2 vector3 = Vector2.Reflect(vector2, this.m_Hit[i].normal);
                            this.m_Dir[i + 1] = vector3;
                            this.m_Pos[i + 1] = this.m_Hit[i].point;
                            j = hit.Length;
                            break;
                        }
                    }
                }
                if (this.m_Hit[i].collider == null)
                {
                    break;
                }
            }
        }
        

        private void Awake()
        {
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
