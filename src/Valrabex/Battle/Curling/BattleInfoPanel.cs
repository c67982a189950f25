/*
 * Builds a player info panel with the name, the current and maximum power numbers, a fill bar and
 * its frame, and animates the bar toward the current power on every Update. SetBP, SetBPPointAdd
 * and SetMaxBP only store targets. ComputeMeter, called from Init and from each Update, copies
 * those targets into the displayed numbers and moves the bar value m_MeterParam toward the target.
 * It then rescales and shifts the bar so that its width follows the ratio of the bar value to the
 * maximum.
 */
using UnityEngine;
using Torrario.Common;

namespace Valrabex.Battle.Curling
{
    public sealed class BattleInfoPanel : TorrarioGameObject
    {
        private Valrabex.GameData.FriendData m_FriendData;
        
        private GameObject m_MeterObj;
        private float m_MeterBaseScaleX;
        private float m_MeterSizeX;
        private float m_MeterMax;
        /// <summary>
        /// m_MeterParam is the value the bar is drawn at. m_MeterParamS is the target power, and
        /// m_MeterParamB is the bar value at the moment an eased change began.
        /// </summary>
        private float m_MeterParam;
        private float m_MeterParamS;
        private float m_MeterParamB;
        
        private DrawNum m_BpMaxNum;
        private DrawNum m_BpNum;
        private uint m_Bp;
        private uint m_MaxBp;
        /// <summary>
        /// Used either as a linear step size per Update or, in point-add mode, as easing progress
        /// from 0 to 1.
        /// </summary>
        private float m_Md;
        private bool m_bAddPoint;
        
        private eSEQ m_Seq;
        
        public BattleInfoPanel() { }
        
        public void Init( Valrabex.GameData.FriendData friendData ) {
            m_FriendData = friendData;
            
            GameObject obj = ResourceManager.GetObject( "gage" );
            
            GameObject panelObj = Instantiate( obj );
            panelObj.transform.SetParent (this.transform);
            
            // プレイヤー名
            DrawText dt = DrawText.CreateTMP( panelObj, DrawText.eALIGN.CENTER );
            dt.SetFontSize( 20 );
            dt.SetText( friendData.GetNickNameBattle() );
            dt.SetColorARGB( 1f, 0f, 0f, 0f );
            dt.SetPositionXYZ( 0f, 0.135f, -0.01f );
            
            // パワー値の最大値
            m_BpMaxNum = DrawNum.Create( panelObj, "number_ap", DrawNum.eALIGN.LEFT );
            Vector3 pos = new Vector3( 1.38f, -0.15f, -0.01f );
            m_BpMaxNum.transform.localPosition = pos;
            
            // パワー値
            m_BpNum = DrawNum.Create( panelObj, "number_ap", DrawNum.eALIGN.RIGHT );
            pos = new Vector3( 1.2f, -0.15f, -0.01f );
            m_BpNum.transform.localPosition = pos;
            
            // メーター
            obj = ResourceManager.GetObject( "gage3" );
            GameObject meterObj = Instantiate( obj );
            meterObj.transform.SetParent (panelObj.transform);
            m_MeterObj = meterObj;
            
            m_MeterBaseScaleX = 1f;
            SpriteRenderer sr = meterObj.GetComponent<SpriteRenderer>();
            Rect rect = sr.sprite.textureRect;
            // Pixel width times 0.01; for example, a 200-pixel sprite gives 2.0, which
            // ComputeMeter uses to shift the shrinking bar.
            m_MeterSizeX = rect.width * 0.01f;
            m_MeterMax = 0;
            m_MeterParam = 0f;
            m_MeterParamS = m_MeterMax;
            
            
            
            // メーター枠
            obj = ResourceManager.GetObject( "gage2" );
            meterObj = Instantiate( obj );
            meterObj.transform.SetParent( panelObj.transform);
            
            Vector3 framePos = new Vector3( 0f, -0.15f, 0.02f);
            meterObj.transform.localPosition = framePos;
            
            // パワーアップ用の値の初期化
            m_Bp = 1000;
            m_MaxBp = 1000;
            m_Md = 10;
            m_bAddPoint = false;
            
            ComputeMeter();
        }
        
        void ComputeMeter()
        {
            m_MeterParamS = (float)m_Bp;
            m_MeterMax = (float)m_MaxBp;
            
            m_BpMaxNum.SetNum( (long)m_MeterMax );
            m_BpNum.SetNum( (long)m_MeterParamS );
            
            if( m_MeterParamS != m_MeterParam )
            {
                if( m_bAddPoint )
                {
                    // sinv = sin(90° + 90° × m_Md) falls from 1 to 0 as m_Md goes from 0 to 1, so
                    // the bar blends from the start value B to the target S, slowly at first. For
                    // example, B = 200, S = 600 and m_Md = 0.5 give sinv ≈ 0.707 and a bar value
                    // of about 317.
                    m_Md += TorrarioSystem.FrameT( 0.1f );
                    if( m_Md >= 1.0f ) { m_Md = 1.0f; }
                    float sinv = Mathf.Sin( Mathf.Deg2Rad * ( m_Md * 90f + 90f ) );
                    m_MeterParam = m_MeterParamS * ( 1.0f - sinv ) + m_MeterParamB * ( sinv );
                }
                else
                {
                    // Linear mode moves the bar by m_Md on each Update. SetBP does not reset m_Md,
                    // so after a point-add has driven it to 1, the step is 1 instead of the
                    // initial 10.
                    float speed = m_Md;
                    if( m_MeterParamS > m_MeterParam )
                    {
                        m_MeterParam += speed;
                        if( m_MeterParam >= m_MeterParamS )
                        {
                            m_MeterParam = m_MeterParamS;
                        }
                    }
                    else
                    {
                        m_MeterParam -= speed;
                        if( m_MeterParam <= m_MeterParamS )
                        {
                            m_MeterParam = m_MeterParamS;
                        }
                    }
                }
            }
            
            // m_MeterMax comes from m_MaxBp. That starts at 1000, and SetMaxBP replaces 0 with
            // 9999.
            float rate = m_MeterParam / m_MeterMax;
            // xadj moves the bar left by half the width it has lost, so a bar scaled around its
            // centre keeps its left edge in place. For example, a 2-unit bar at rate 0.5 gets xadj
            // = −0.5 and sits at x = −1.158.
            float xadj = -m_MeterSizeX * m_MeterBaseScaleX * 0.5f * ( 1.0f - rate );
            Vector3 pos = new Vector3( ( -0.658f ) + xadj, -0.145f, 0.01f );
            Vector3 scale = new Vector3( m_MeterBaseScaleX * rate, 1f, 0f );
            m_MeterObj.transform.localPosition = pos;
            m_MeterObj.transform.localScale = scale;
        }
        
        void Update()
        {
            ComputeMeter();
        }
        
        public void SetBP( uint bp ) 
        {
            m_Bp = bp;
            // A plain SetBP cancels any point-add easing in progress and switches back to linear
            // steps.
            m_bAddPoint = false;
        }
        
        public void SetBPPointAdd( uint bp )
        {
            SetBP( bp );
            // Restarts the easing from the bar's current drawn value toward the new target.
            m_Md = 0;
            m_MeterParamB = m_MeterParam;
            m_bAddPoint = true;
        }
        
        public void SetMaxBP( uint maxBp ) 
        {
            m_MaxBp = maxBp;
            if( m_MaxBp == 0 )
            {
                m_MaxBp = 9999;
            }
        }
        
        public Vector3 GetMeterFramePosition()
        {
            // Returns the world position of the gage3 fill bar, whose local x shifts as the bar
            // scales. It does not return the position of the gage2 frame.
            return m_MeterObj.transform.position;
        }
        
        private enum eSEQ
        {
            INIT,
            MOVE,
        }
    }
}
