/*
 * Draws an aiming guide as 17 scrolling markers along a ray path that bounces off objects tagged
 * stagecoll or bobj. Init must run first to build the arrays, line renderers and markers.
 * SetPositionAndDir then raycasts up to four segments, and each Update places markers along the
 * segments that end in a hit, shrinking them along the path and scrolling them forward.
 * ResetPositionAndDir clears the hits so no markers show, and OnDestroy frees what Init created.
 */
namespace Valrabex.Battle.Curling
{
    using Torrario.Common;
    using System;
    using UnityEngine;

    public class StoneTrajectory : TorrarioGameObject
    {
        /// <summary>
        /// Start point and direction of each segment: entry 0 comes from SetPositionAndDir, and
        /// entry i+1 from the bounce at hit i, hence one more entry than m_HitMax.
        /// </summary>
        private Vector2[] m_Pos;
        private Vector2[] m_Dir;
        /// <summary>
        /// Hit that ends each segment; a null collider means the segment has no end point and gets
        /// no markers.
        /// </summary>
        private RaycastHit2D[] m_Hit;
        private int m_HitMax;
        private LineRenderer[] m_Line;
        private int m_GuidMax;
        private GameObject[] m_GuidObj;
        private eSEQ m_Seq;
        /// <summary>
        /// Scroll offset, advanced every Update and wrapped into [0, spacing), that slides the
        /// markers along the path.
        /// </summary>
        private float m_scr;

        private void Start()
        {
        }

        private void OnDestroy()
        {
            // Each line's material was created with new Material in Init, so it is destroyed along
            // with the line object.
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
                // Each line gets a Sprites/Default material, two points and a width of 0.1, and
                // starts disabled.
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

        /// <summary>
        /// z component of the 2D cross product: (1,0)×(0,1) gives 1, and the reverse order gives
        /// -1.
        /// </summary>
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
            float pathLength = 8;
            float scale = 3;
            // 17 markers over a path length of 8 give a spacing of about 0.47, and each marker is
            // about 0.18 smaller than the one before it, starting from 3.
            float spacing = pathLength / m_GuidMax;
            float scaleStep = scale / m_GuidMax;
            float distance = 0f;
            float passed = 0f;
            int guideIndex = 0;
            // Everything is hidden each frame, and only the markers placed below are shown again.
            for (int j = 0; j < this.m_GuidMax; j++)
            {
                this.m_GuidObj[j].SetActive(false);
            }
            for (int iLine = 0; iLine < this.m_HitMax; iLine++)
            {
                m_Line[iLine].enabled = false;
            }
            // The scroll wraps at one spacing, and scrollShrink reduces every marker by the same
            // fraction of a size step. As a marker slides toward the next one's spot, it shrinks
            // toward that size, so the loop has no visible jump.
            this.m_scr +=  TorrarioSystem.FrameT(0.03f);
            if (this.m_scr >= spacing)
            {
                this.m_scr -= spacing;
            }
            float scrollShrink = scaleStep * (this.m_scr / spacing);
            // Segments are walked in order, and those without a hit are skipped.
            for (int i = 0; i < this.m_HitMax; i++)
            {
                RaycastHit2D hitW = this.m_Hit[i];
                if (hitW.collider != null)
                {
                    Vector3 start = new Vector3(this.m_Pos[i].x, this.m_Pos[i].y, -9f);
                    Vector3 end = new Vector3(hitW.point.x, hitW.point.y, -9f);
                    this.m_Line[i].SetPosition(0, start);
                    this.m_Line[i].SetPosition(1, end);

                    float segmentLength = Vector3.Distance(start, end);
                    Vector2 segment = end - start;
                    Vector2 up = new Vector2(0f, 1f);
                    float dot = Vector2.Dot(segment.normalized, up);
                    Vector3 cross = Vector3.Cross(segment, up);
                    // Angle from straight up: acos of the dot product gives 0 to 180, and cross.z
                    // equals segment.x, so rightward segments use 360 minus that; a segment along
                    // +x gives 270.
                    float radians = Mathf.Acos(dot);
                    float angle = Mathf.Rad2Deg * radians;
                    if (cross.z > 0f)
                    {
                        angle = 360f - angle;
                    }
                    Quaternion rotation = Quaternion.Euler(0f, 0f, angle);
                    bool onSegment = true;
                    while (onSegment && guideIndex < this.m_GuidMax)
                    {
                        // distance carries the remainder from the previous segment, so spacing
                        // stays even across bounces; Vector3.Lerp clamps t, so a marker pushed
                        // past the end by the scroll sits on the hit point.
                        float t = (distance + this.m_scr) / segmentLength;
                        Vector3 markerPos = Vector3.Lerp(start, end, t);
                        this.m_GuidObj[guideIndex].SetActive(true);
                        this.m_GuidObj[guideIndex].transform.position = markerPos;
                        this.m_GuidObj[guideIndex].transform.localRotation = rotation;
                        Vector3 markerScale = new Vector3( scale - scrollShrink,  scale - scrollShrink,  1f);
                        this.m_GuidObj[guideIndex].transform.localScale = markerScale;
                        scale -=  scaleStep;
                        distance +=  spacing;
                        guideIndex++;
                        // Every segment with a hit gets at least one marker while any remain, even
                        // a segment shorter than the spacing.
                        if (distance >= segmentLength)
                        {
                            distance -= segmentLength;
                            passed += segmentLength;
                            onSegment = false;
                        }
                    }
                    if (guideIndex >= this.m_GuidMax)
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

        /// <summary>
        /// Needs Init to have run. Segment i keeps the first entry of its RaycastAll result that is
        /// not at its origin and is tagged stagecoll or bobj; hits are cleared first, so none from
        /// an earlier aim is kept.
        /// </summary>
        public void SetPositionAndDir(Vector2 pos, Vector2 dir)
        {
            this.m_Pos[0] = pos;
            this.m_Dir[0] = dir;
            Array.Clear(this.m_Hit, 0, this.m_Hit.Length);
            // Segment i+1 starts at hit i reflected off its normal; if a segment hits nothing, the
            // path ends there, as the later entries are from an older aim.
            for (int i = 0; i < this.m_HitMax; i++)
            {
                Vector2 origin = this.m_Pos[i];
                Vector2 direction = this.m_Dir[i];
                RaycastHit2D[] hits = Physics2D.RaycastAll( origin, direction);
                for(var j=0; j<hits.Length; j++)
                {
                    // Skips a hit at the start point itself, which happens when casting from the
                    // previous segment's hit point.
                    if (origin != hits[j].point)//Don't count self hit
                    {
                        if (hits[j].collider.tag.Equals("stagecoll") || hits[j].collider.tag.Equals("bobj"))
                        {
                            this.m_Hit[i] = hits[j];
                            Vector2 reflected = Vector2.Reflect(direction, this.m_Hit[i].normal);
                            this.m_Dir[i + 1] = reflected;
                            this.m_Pos[i + 1] = this.m_Hit[i].point;
                            j = hits.Length;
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
