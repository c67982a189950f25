/*
 * Runs one curling-style battle against a friend as a task whose Main is called once per frame and
 * steps a private state machine. Init builds the stage, info panels, friend display, aiming
 * sprites and every round's block layout, then stays idle until BattleStart. Each round resets the
 * obstacles and the stone, waits for a drag-and-release shot and for the stone to stop, then
 * scores it. EndCheck runs before the switch on every frame and can cut in from any state. After
 * that, an end task and then a result task run before the task destroys itself.
 */
namespace Valrabex.Battle.Curling
{
    using Valrabex.Common;
    using Valrabex.Common.Effect;
    using Valrabex.Event;
    using Valrabex.GameData;
    using Valrabex.Social;
    using Torrario;
    using Torrario.Common;
    using Torrario.Device;
    using System;
    using UnityEngine;

    public sealed class Task : ITorrarioTask
    {
        /// <summary>
        /// Current state of Main's sequence; Init sets it back to DO_NOTHING at its end, so nothing
        /// advances until BattleStart is called.
        /// </summary>
        private Task.eSEQ m_Seq = Task.eSEQ.DO_NOTHING;
        private TapHand m_TapHand;
        /// <summary>
        /// Stones built by GameInit; m_StoneCount must describe how many entries are live, because
        /// Exit and GameInit use it to destroy them.
        /// </summary>
        private Stone[] m_StoneArray;
        private int m_StoneCount;
        /// <summary>
        /// Index of the stone being aimed or scored; COMBO_BONUS_WAIT advances it and ends the
        /// round once it reaches m_StoneCount.
        /// </summary>
        private int m_StonePo;
        /// <summary>
        /// Drag strength from INPUT_WAIT, capped at 250 (a guide length of 5 divided by 0.02).
        /// </summary>
        private float m_StonePow;
        /// <summary>
        /// Width of the guide line, grown by 0.1 per dragging frame up to 1 and reset to 0 before
        /// and after each shot.
        /// </summary>
        private float m_StoneBaseScale;
        /// <summary>
        /// One block layout per block_status row whose ID matches the friend's, in table order,
        /// indexed by round.
        /// </summary>
        private RoundStatus[] m_RoundStatus;
        /// <summary>
        /// The five obstacle slots, created once in CreateObstaclePos and re-initialised each round
        /// with that round's block IDs.
        /// </summary>
        private ObstacleData m_ObsB1;
        private ObstacleData m_ObsB2;
        private ObstacleData m_ObsB3;
        private ObstacleData m_ObsB4;
        private ObstacleData m_ObsB5;
        /// <summary>
        /// Countdown shared by several states: the start delay after BattleStart and the waits
        /// between scoring and the next stone.
        /// </summary>
        private float m_Wait;
        /// <summary>
        /// 0 while no drag is in progress, 1 once a touch has been accepted in INPUT_WAIT.
        /// </summary>
        private int m_touch;
        private GameObject m_inputCSP;
        /// <summary>
        /// Scale of the aiming circle; set to 5 for each new stone and shrunk toward 1 at the top
        /// of every Main call, and READY_SET waits for it to reach 1.
        /// </summary>
        private float m_inputCScale;
        private GameObject m_lineGSP;
        private FriendDisp m_FriendDisp;
        /// <summary>
        /// 0-based round index; it picks the block layout, the round display to open and the
        /// opening balloon message.
        /// </summary>
        private int m_RoundPo;
        private DrawText m_Text;
        private bool m_bBattleStart;
        private int m_NextStoneWait;
        private GameObject m_BattleStageObj;
        private GameObject[] m_PareaObjArray;
        private PareaData m_PareaData;
        /// <summary>
        /// Target parea index; m_PareaObjPoSave below is the one fully shown, or -1 before any, and
        /// whenever they differ PAreaChangeUpdate animates the swap using m_ChangeSeq as its phase
        /// and m_ChangeT as its angle in degrees.
        /// </summary>
        private int m_PareaObjPo;
        private int m_PareaObjPoSave;
        private int m_ChangeSeq;
        private float m_ChangeT;
        private bool m_isPareaObjChange;
        private GameObject m_BattleStageCollObj;
        private GameObject m_C001Obj;
        private GameObject m_PObj;
        private BattleResult m_ResultTask;
        private FriendData m_FriendData;
        /// <summary>
        /// The BattleEnd child task, watched in BATTLE_END until the controller reports it
        /// inactive.
        /// </summary>
        private ITorrarioTask m_Task;
        /// <summary>
        /// Last drag vector, kept so the shot on release uses the direction from the final frame
        /// the touch was held.
        /// </summary>
        private Vector2 m_StoneVec = new Vector2();
        /// <summary>
        /// Points from the last scored stone and a copy of Status.m_Life taken at the same moment;
        /// POINT_CHECK adds the two to decide whether another round follows.
        /// </summary>
        private TorrarioEIData m_pointAdd = new TorrarioEIData();
        private TorrarioEIData m_LifeBack = new TorrarioEIData();

        public Task(Valrabex.GameData.FriendData friendData)
        {
            this.m_FriendData = friendData;
        }

        /// <summary>
        /// Reads the block_status table in two passes: the first counts rows whose block_status_id
        /// equals the friend's ID to size m_RoundStatus, the second fills it in table order with
        /// each row's five block IDs. For example, rows with IDs 4, 7, 4 and a friend ID of 4 give
        /// two layouts, from rows 0 and 2. The five ObstacleData slots are then created empty.
        /// </summary>
        private void CreateObstaclePos()
        {
            GameExtTable table = Valrabex.GameData.GameExtData.Instance.Get("block_status");
            int blockStatusID = this.m_FriendData.GetBlockStatusID();
            int roundCount = 0;
            int roundIndex = 0;
            uint rowCount = table.GetRowCount();
            for (uint row = 0; row < rowCount; row++)
            {
                int rowStatusID = table.GetInt("block_status_id", row);
                if (blockStatusID == rowStatusID)
                {
                    roundCount++;
                }
            }
            this.m_RoundStatus = new RoundStatus[roundCount];
            for (uint row = 0; row < rowCount; row++)
            {
                int rowStatusID = table.GetInt("block_status_id", row);
                if (blockStatusID == rowStatusID)
                {
                    int blockID1 = table.GetInt("block_id1", row);
                    int blockID2 = table.GetInt("block_id2", row);
                    int blockID3 = table.GetInt("block_id3", row);
                    int blockID4 = table.GetInt("block_id4", row);
                    int blockID5 = table.GetInt("block_id5", row);
                    this.m_RoundStatus[roundIndex] = new RoundStatus(blockID1, blockID2, blockID3, blockID4, blockID5);
                    roundIndex++;
                }
            }
            this.m_ObsB1 = new ObstacleData();
            this.m_ObsB2 = new ObstacleData();
            this.m_ObsB3 = new ObstacleData();
            this.m_ObsB4 = new ObstacleData();
            this.m_ObsB5 = new ObstacleData();
        }

        /// <summary>
        /// Loads the current round's layout into the five obstacle slots. Rounds past the last
        /// layout reuse the last one: with three layouts, round 5 is clamped to index 2.
        /// </summary>
        private void ObstacleInit()
        {
            int round = this.m_RoundPo;
            if (round >= this.m_RoundStatus.Length - 1)
            {
                round = this.m_RoundStatus.Length - 1;
            }
            RoundStatus status = this.m_RoundStatus[round];
            this.m_ObsB1.Init(status.m_BID1);
            this.m_ObsB2.Init(status.m_BID2);
            this.m_ObsB3.Init(status.m_BID3);
            this.m_ObsB4.Init(status.m_BID4);
            this.m_ObsB5.Init(status.m_BID5);
            Status.DeckAttackObjCount();
        }

        /// <summary>
        /// Called only from Exit; between rounds the slots are reused through ObstacleInit without
        /// being destroyed.
        /// </summary>
        private void ObstacleDestroy()
        {
            this.m_ObsB1.Destroy();
            this.m_ObsB2.Destroy();
            this.m_ObsB3.Destroy();
            this.m_ObsB4.Destroy();
            this.m_ObsB5.Destroy();
            Status.ClearAttackObjCount();
        }

        /// <summary>
        /// Builds everything the battle draws: three info panels stored in Status, the stage and
        /// its collision prefab, one hidden object per parea name, the friend display, an optional
        /// pattern object, the hidden aiming circle and guide line, the tap hand and the hidden
        /// result text. It ends by setting up round 0 through the private Init and leaving the
        /// sequence idle.
        /// </summary>
        public void Init(ITorrarioTaskControl con)
        {
            Status.Init(this.m_FriendData);
            Status.ComboDispClear();
            AreaData areaData = this.m_FriendData.GetAreaData();
            this.m_bBattleStart = false;
            GameObject gObj = new GameObject("BattleInfoPanel");
            Status.m_BattleInfo = gObj.AddComponent<BattleInfoPanel>();
            Status.m_BattleInfo.Init(this.m_FriendData);
            Status.m_BattleInfo.SetPositionXYZ(0f, 4.6f, Valrabex.Common.DispPriority.INFO);
            gObj = new GameObject("StoneInfoPanel");
            Status.m_StoneInfo = gObj.AddComponent<StoneInfoPanel>();
            Status.m_StoneInfo.Init(this.m_FriendData);
            Status.m_StoneInfo.SetPositionXYZ(2f, -4.7f, Valrabex.Common.DispPriority.INFO);
            gObj = new GameObject("MyInfoPanel");
            Status.m_MyInfo = gObj.AddComponent<MyInfoPanel>();
            Status.m_MyInfo.Init();
            Status.m_MyInfo.SetPositionXYZ(-0.7f, -4.7f, Valrabex.Common.DispPriority.INFO);
            this.m_StoneCount = 0;
            this.m_StoneArray = null;
            this.CreateObstaclePos();
            Vector3 position;
            GameObject prefab = ResourceManager.GetObject(areaData.GetBattleImage());
            this.m_BattleStageObj = UnityEngine.Object.Instantiate(prefab);
            position = new Vector3(0f, 0f, Valrabex.Common.DispPriority.BG);
            this.m_BattleStageObj.transform.position = position;
            prefab = ResourceManager.GetObject("stg0c");
            this.m_BattleStageCollObj = UnityEngine.Object.Instantiate(prefab);
            // No parea is shown yet: a saved index of -1 against a target of 0 makes the first
            // PAreaChangeUpdate grow parea 0 into view with nothing to shrink.
            this.m_PareaObjPo = 0;
            this.m_PareaObjPoSave = -1;
            this.m_isPareaObjChange = false;
            int pareaID = this.m_FriendData.GetPareaID();
            this.m_PareaData = Valrabex.GameData.Friend.GetPareaData(pareaID);
            this.m_PareaData.GetCount();
            this.m_PareaObjArray = new GameObject[this.m_PareaData.GetCount()];
            int index = 0;
            // Every parea object is placed at the same friend-given position and starts hidden;
            // only PAreaChangeUpdate activates them.
            foreach (string pareaName in this.m_PareaData.m_stPareaList)
            {
                prefab = ResourceManager.GetObject(pareaName);
                this.m_PareaObjArray[index] = UnityEngine.Object.Instantiate(prefab);
                Vector2 pareaPos = this.m_FriendData.GetPareaPos();
                position = new Vector3(pareaPos.x, pareaPos.y, Valrabex.Common.DispPriority.P_AREA);
                this.m_PareaObjArray[index].transform.position = position;
                this.m_PareaObjArray[index].SetActive(false);
                index++;
            }
            string pattern = this.m_FriendData.GetImage() + "B";
            string pobjImage = this.m_FriendData.GetStage();
            gObj = new GameObject("FriendDisp");
            this.m_C001Obj = gObj;
            this.m_FriendDisp = gObj.AddComponent<FriendDisp>();
            float x = 0f;
            float y = 0f;
            // The friend display sits where the first parea object was placed, or at the origin if
            // that slot is null.
            if (this.m_PareaObjArray[0] != null)
            {
                x = this.m_PareaObjArray[0].transform.position.x;
                y = this.m_PareaObjArray[0].transform.position.y;
            }
            this.m_FriendDisp.SetPositionXYZ(x, y, Valrabex.Common.DispPriority.CHARA);
            this.m_FriendDisp.Init(pattern);
            this.m_PObj = null;
            // The pattern object is made only when the friend's stage name is non-empty; otherwise
            // m_PObj stays null.
            if (!pobjImage.Equals(string.Empty))
            {
                prefab = ResourceManager.GetObject(pobjImage);
                this.m_PObj = UnityEngine.Object.Instantiate(prefab);
                position = new Vector3(0f, 0f, Valrabex.Common.DispPriority.PETTERN);
                this.m_PObj.transform.position = position;
            }
            prefab = ResourceManager.GetObject("inputC");
            this.m_inputCSP = UnityEngine.Object.Instantiate(prefab);
            this.m_inputCSP.SetActive(false);
            prefab = ResourceManager.GetObject("lineG");
            this.m_lineGSP = UnityEngine.Object.Instantiate(prefab);
            this.m_lineGSP.SetActive(false);
            gObj = new GameObject("TapHand");
            this.m_TapHand = gObj.AddComponent<TapHand>();
            this.m_TapHand.SetPositionXYZ(0f, 0f, Valrabex.Common.DispPriority.INFO);
            RoundDisp.Init();
            position = new Vector3(0f, 0f, Valrabex.Common.DispPriority.RESULT);
            this.m_Text = DrawText.CreateTMP(null, DrawText.eALIGN.CENTER);
            this.m_Text.SetText("You Win");
            this.m_Text.transform.localPosition = position;
            this.m_Text.transform.gameObject.SetActive(false);
            Status.GameStartSet();
            this.Init();
            this.m_Seq = Task.eSEQ.DO_NOTHING;
        }

        /// <summary>
        /// Destroys the objects Init and GameInit created, the live stones, the obstacles and the
        /// three panels held in Status.
        /// </summary>
        public void Exit(ITorrarioTaskControl con)
        {
            UnityEngine.Object.Destroy(this.m_BattleStageObj);
            UnityEngine.Object.Destroy(this.m_BattleStageCollObj);
            foreach (GameObject pareaObj in this.m_PareaObjArray)
            {
                UnityEngine.Object.Destroy(pareaObj);
            }
            UnityEngine.Object.Destroy(this.m_C001Obj);
            for (int i = 0; i < this.m_StoneCount; i++)
            {
                UnityEngine.Object.Destroy(this.m_StoneArray[i].gameObject);
            }
            this.ObstacleDestroy();
            UnityEngine.Object.Destroy(this.m_inputCSP);
            UnityEngine.Object.Destroy(this.m_lineGSP);
            UnityEngine.Object.Destroy(this.m_TapHand.gameObject);
            UnityEngine.Object.Destroy(this.m_Text.gameObject);
            RoundDisp.Release();
            UnityEngine.Object.Destroy(this.m_PObj);
            UnityEngine.Object.Destroy(Status.m_BattleInfo.gameObject);
            UnityEngine.Object.Destroy(Status.m_StoneInfo.gameObject);
            UnityEngine.Object.Destroy(Status.m_MyInfo.gameObject);
        }

        /// <summary>
        /// Shows the text in a speech balloon of the friend's balloon type, parented to the friend
        /// display object.
        /// </summary>
        private void BalloonReq(string n)
        {
            CvBalloon balloon = new GameObject("CvBalloon").AddComponent<CvBalloon>();
            balloon.SetText(n);
            balloon.SetType(this.m_FriendData.GetFukidasiType());
            balloon.SetParent(this.m_C001Obj);
        }

        /// <summary>
        /// Runs at the top of every Main, so it can interrupt any state. While Status does not
        /// report the battle as ended, HP at or below 0 ends it as a loss and life reaching
        /// m_LifeMax ends it as a win with a shake of the friend display; either way a BattleEnd
        /// child task starts and the sequence jumps to BATTLE_END. Status.SetBattleEnd makes later
        /// calls do nothing.
        /// </summary>
        private void EndCheck(ITorrarioTaskControl con)
        {
            if (!Status.IsBattleEnd())
            {
                bool isEnd = false;
                if (Status.m_HP.Get() <= 0)
                {
                    isEnd = true;
                }
                // Checked after HP, so if both hold on the same frame the battle still ends as a
                // win.
                if (Status.m_Life.Ge(Status.m_LifeMax))
                {
                    isEnd = true;
                    Status.SetWin();
                    this.m_FriendDisp.Yure();
                }
                if (isEnd)
                {
                    Status.SetBattleEnd();
                    this.m_Seq = Task.eSEQ.BATTLE_END;
                    this.m_TapHand.Close();
                    this.m_Task = new BattleEnd(this.m_C001Obj, this.m_FriendData);
                    con.AddChildTask(this.m_Task);
                }
            }
        }

        /// <summary>
        /// Picks the next parea after a stone, unless a swap is still animating. It makes up to ten
        /// random picks until one differs from the current target, then steps forward one if the
        /// result equals the parea already shown.
        /// </summary>
        private void PAreaChange()
        {
            if (this.m_isPareaObjChange)
            {
                return;
            }
            if (this.m_PareaObjArray == null)
            {
                return;
            }
            for (int i = 0; i < 10; i++)
            {
                // Scaling by Length - 1 and adding 0.5 before truncating rounds to the nearest
                // index, so the first and last indices get half the chance of the others. With 4
                // objects a value of 0.9 gives 3.2, index 3; with one object every pick is 0.
                float pick = UnityEngine.Random.value * (this.m_PareaObjArray.Length - 1) + 0.5f;
                if (this.m_PareaObjPo != (int) pick)
                {
                    this.m_PareaObjPo = (int) pick;
                    break;
                }
            }
            // If the pick still equals the one being shown, step forward by one, wrapping to 0
            // past the last.
            if (this.m_PareaObjPoSave == this.m_PareaObjPo)
            {
                this.m_PareaObjPo++;
                if (this.m_PareaObjPo >= this.m_PareaObjArray.Length)
                {
                    this.m_PareaObjPo = 0;
                }
            }
        }

        /// <summary>
        /// Animates a swap whenever target and shown index differ, in three phases of m_ChangeT in
        /// degrees. Phase 0 raises it from 0 to 90 by FrameT(10f) per call, shrinking the old
        /// object by 1 - sin. Phase 1 shows the new object and lowers it back to 0, growing the new
        /// one from 0 to 1 and hiding the old at the end. Phase 2 raises it to 180 by FrameT(20f)
        /// with scale 1 + 0.2 sin, a bounce peaking at 1.2 at 90 degrees.
        /// </summary>
        private void PAreaChangeUpdate()
        {
            if (!this.m_isPareaObjChange && this.m_PareaObjPoSave != this.m_PareaObjPo)
            {
                this.m_isPareaObjChange = true;
                this.m_ChangeT = 0f;
                this.m_ChangeSeq = 0;
            }
            if (this.m_isPareaObjChange)
            {
                float sin;
                int oldPo = this.m_PareaObjPoSave;
                int newPo = this.m_PareaObjPo;
                // The phases are separate ifs, not else-ifs, so the call that finishes one phase
                // also runs the first step of the next.
                if (this.m_ChangeSeq == 0)
                {
                    this.m_ChangeT += TorrarioSystem.FrameT(10f);
                    if (this.m_ChangeT >= 90f)
                    {
                        this.m_ChangeT = 90f;
                        this.m_ChangeSeq = 1;
                    }
                    sin = Mathf.Sin(Mathf.Deg2Rad * this.m_ChangeT);
                    float shrink = 1f - sin;
                    // oldPo is -1 only for the first parea, which has nothing to shrink.
                    if (oldPo >= 0)
                    {
                        this.m_PareaObjArray[oldPo].transform.localScale = new Vector3(shrink, shrink, 1f);
                    }
                }
                if (this.m_ChangeSeq == 1)
                {
                    this.m_PareaObjArray[newPo].SetActive(true);
                    this.m_ChangeT -= TorrarioSystem.FrameT(10f);
                    if (this.m_ChangeT <= 0f)
                    {
                        this.m_ChangeT = 0f;
                        this.m_ChangeSeq = 2;
                        if (oldPo >= 0)
                        {
                            this.m_PareaObjArray[oldPo].SetActive(false);
                        }
                    }
                    sin = Mathf.Sin(Mathf.Deg2Rad * this.m_ChangeT);
                    float grow = 1f - sin;
                    this.m_PareaObjArray[newPo].transform.localScale = new Vector3(grow, grow, 1f);
                }
                if (this.m_ChangeSeq == 2)
                {
                    this.m_ChangeT += TorrarioSystem.FrameT(20f);
                    if (this.m_ChangeT >= 180f)
                    {
                        this.m_ChangeT = 180f;
                        // Only here does the shown index catch up with the target, which lets
                        // PAreaChange pick again.
                        this.m_PareaObjPoSave = this.m_PareaObjPo;
                        this.m_isPareaObjChange = false;
                    }
                    sin = Mathf.Sin(Mathf.Deg2Rad * this.m_ChangeT);
                    float bounce = 1f + sin * 0.2f;
                    this.m_PareaObjArray[newPo].transform.localScale = new Vector3(bounce, bounce, 1f);
                }
            }
        }

        /// <summary>
        /// Starts at round 0 and builds the stones; ROUND_INIT calls GameInit again at the start of
        /// each round.
        /// </summary>
        private void Init()
        {
            this.m_RoundPo = 0;
            this.RoundInit();
            this.GameInit();
        }

        private void RoundInit()
        {
        }

        /// <summary>
        /// Replaces the stones with one fresh hidden copy of the UtamaG03 prefab and rewinds to the
        /// first stone. The old count is used to destroy the previous stones before it is
        /// overwritten, so m_StoneCount must describe m_StoneArray on entry.
        /// </summary>
        private void GameInit()
        {
            for (int i = 0; i < this.m_StoneCount; i++)
            {
                UnityEngine.Object.Destroy(this.m_StoneArray[i].gameObject);
            }
            this.m_StoneCount = 1;
            string ballName = "UtamaG03";
            this.m_StoneArray = new Stone[this.m_StoneCount];
            GameObject original = ResourceManager.GetObject(ballName);
            for (int i = 0; i < this.m_StoneCount; i++)
            {
                GameObject stoneObj = UnityEngine.Object.Instantiate(original);
                this.m_StoneArray[i] = stoneObj.GetComponent<Stone>();
                this.m_StoneArray[i].transform.gameObject.SetActive(false);
            }
            foreach (Stone stone in this.m_StoneArray)
            {
                stone.transform.gameObject.SetActive(false);
            }
            this.m_StonePo = 0;
            Status.PoitAddClear();
        }

        /// <summary>
        /// Lets DO_NOTHING leave idle; the wait of 11 is counted down by FrameT(1f) per frame
        /// before the first round begins.
        /// </summary>
        public void BattleStart()
        {
            this.m_bBattleStart = true;
            this.m_Wait = 11f;
        }

        /// <summary>
        /// Runs once per frame: the end check, parea animation and aiming-circle shrink happen in
        /// every state before the switch steps the sequence. A normal round runs ROUND_INIT,
        /// ROUND_MAIN, GAME_INIT, READY_SET, INPUT_WAIT, STONE_MOVE, then POINT_ADD_WAIT or
        /// straight to COMBO_BONUS_WAIT, and finally POINT_CHECK.
        /// </summary>
        public void Main(ITorrarioTaskControl con)
        {
            this.EndCheck(con);
            this.PAreaChangeUpdate();
            // From 5, steps of FrameT(0.1f) per frame bring the circle down to 1, where it is
            // clamped and left alone.
            if (this.m_inputCScale > 1f)
            {
                this.m_inputCScale -= TorrarioSystem.FrameT(0.1f);
                if (this.m_inputCScale <= 1f)
                {
                    this.m_inputCScale = 1f;
                }
                this.m_inputCSP.transform.localScale = new Vector3(this.m_inputCScale, this.m_inputCScale, 1f);
            }
            switch (this.m_Seq)
            {
                case Task.eSEQ.DO_NOTHING:
                    if (this.m_bBattleStart)
                    {
                        this.m_Wait -= TorrarioSystem.FrameT(1f);
                        // Besides the countdown, the first tutorial check must report false before
                        // the first round starts; otherwise it is tried again next frame.
                        if (this.m_Wait <= 0f && !Valrabex.Event.Tutorial1.Tuto1_Battle1_Check1())
                        {
                            this.m_Seq = Task.eSEQ.ROUND_INIT;
                        }
                    }
                    return;

                case Task.eSEQ.ROUND_INIT:
                {
                    bool tutoCheck2 = Valrabex.Event.Tutorial1.Tuto1_Battle1_Check2(() => Status.GetLife() >= 5);
                    bool tutoCheck3 = Valrabex.Event.Tutorial1.Tuto1_Battle1_Check3(() => Status.GetLife() >= 20);
                    bool tuto2Check = Valrabex.Event.Tutorial2.Tuto2_Check(() => this.m_FriendData.GetID().Get() == 32);
                    // While any tutorial check reports true the round is not set up, and the same
                    // checks run again next frame.
                    if (tutoCheck2 || tutoCheck3 || tuto2Check)
                    {
                        return;
                    }
                    this.ObstacleInit();
                    this.GameInit();
                    BattleStatus.Instance.AddRound();
                    Status.RoundInit();
                    // Closes the previous round's display (index -1 in round 0) and opens this
                    // one; INPUT_WAIT waits while it is busy.
                    RoundDisp.Close(this.m_RoundPo - 1);
                    RoundDisp.Open(this.m_RoundPo);
                    this.m_Seq = Task.eSEQ.ROUND_MAIN;
                    return;
                }
                case Task.eSEQ.ROUND_MAIN:
                    this.m_Seq = Task.eSEQ.GAME_INIT;
                    return;

                case Task.eSEQ.GAME_INIT:
                {
                    // Places the current stone at the launch point and restarts the aiming circle
                    // at scale 5 on it; m_ComboDispOver is cleared so COMBO_BONUS_WAIT waits for
                    // this stone's scoring to set it again.
                    this.m_touch = 0;
                    this.m_StoneArray[this.m_StonePo].transform.gameObject.SetActive(true);
                    Vector3 startPos = new Vector3(0f, -3.3f, Valrabex.Common.DispPriority.STONE);
                    this.m_StoneArray[this.m_StonePo].transform.position = startPos;
                    this.m_inputCScale = 5f;
                    this.m_inputCSP.SetActive(true);
                    this.m_inputCSP.transform.position = this.m_StoneArray[this.m_StonePo].transform.position;
                    this.m_inputCSP.transform.localScale = new Vector3(this.m_inputCScale, this.m_inputCScale, 1f);
                    this.m_StoneBaseScale = 0f;
                    Status.m_ComboDispOver = false;
                    this.m_NextStoneWait = 0;
                    this.m_Seq = Task.eSEQ.READY_SET;
                    return;
                }
                case Task.eSEQ.READY_SET:
                    // A touch still held when the circle finishes shrinking is ignored until
                    // released, so only a fresh touch can begin a shot.
                    if (this.m_inputCScale <= 1f)
                    {
                        if (TouchManager.Instance.IsTouch())
                        {
                            return;
                        }
                        this.m_TapHand.Open();
                        this.m_Seq = Task.eSEQ.INPUT_WAIT;
                    }
                    return;

                case Task.eSEQ.INPUT_WAIT:
                {
                    if (RoundDisp.IsBusy(this.m_RoundPo))
                    {
                        return;
                    }
                    // First frame of a new touch. If the social task is busy the touch is dropped
                    // and m_touch stays 0, although the tap hand has already been closed.
                    if (this.m_touch == 0)
                    {
                        if (TouchManager.Instance.IsTouch())
                        {
                            this.m_TapHand.Close();
                            if (Valrabex.Social.Task.Busy())
                            {
                                this.m_touch = 0;
                                Status.ClearSwipe();
                            }
                            else
                            {
                                this.m_touch = 1;
                                Status.SetSwipe();
                                // For the first stone of rounds 0 to 4 the friend says the message
                                // whose index equals the round; later rounds show none.
                                if (this.m_StonePo == 0)
                                {
                                    if (this.m_RoundPo == 0)
                                    {
                                        this.BalloonReq(this.m_FriendData.GetMessage(0));
                                    }
                                    if (this.m_RoundPo == 1)
                                    {
                                        this.BalloonReq(this.m_FriendData.GetMessage(1));
                                    }
                                    if (this.m_RoundPo == 2)
                                    {
                                        this.BalloonReq(this.m_FriendData.GetMessage(2));
                                    }
                                    if (this.m_RoundPo == 3)
                                    {
                                        this.BalloonReq(this.m_FriendData.GetMessage(3));
                                    }
                                    if (this.m_RoundPo == 4)
                                    {
                                        this.BalloonReq(this.m_FriendData.GetMessage(4));
                                    }
                                }
                            }
                        }
                        return;
                    }
                    // On release the stone is launched opposite to the drag: the unit drag
                    // direction times m_StonePow times -0.1, so the strongest push has length 25.
                    if (!TouchManager.Instance.IsTouch())
                    {
                        this.m_touch = 0;
                        Vector2 direction = this.m_StoneVec.normalized;
                        this.m_StoneArray[this.m_StonePo].Move(direction * this.m_StonePow * -0.1f);
                        this.m_inputCSP.SetActive(false);
                        this.m_lineGSP.SetActive(false);
                        this.m_StoneBaseScale = 0f;
                        Status.ClearSwipe();
                        Status.AddStoneStroke();
                        this.m_Seq = Task.eSEQ.STONE_MOVE;
                        return;
                    }
                    // While the touch is held, the guide line sits on the stone, turns to face
                    // away from the drag and stretches with its length.
                    this.m_lineGSP.SetActive(true);
                    this.m_lineGSP.transform.position = this.m_StoneArray[this.m_StonePo].transform.position;
                    Vector2 inputVec = TouchManager.Instance.GetInputVectorFromPushLocation();
                    Vector2 up = new Vector2(0f, 1f);
                    float dot = Vector2.Dot(inputVec.normalized, up);
                    // With both z components 0, cross.z equals inputVec.x, so a rightward drag
                    // turns the 0 to 180 degree Acos angle into 360 - angle. Dragging straight
                    // right gives 90, then 270, plus 180 = 450, a 90 degree counter-clockwise turn
                    // that swings the line's local up axis to the left, the way the stone will go.
                    Vector3 cross = Vector3.Cross(inputVec, up);
                    float angle = Mathf.Rad2Deg * Mathf.Acos(dot);
                    if (cross.z > 0f)
                    {
                        angle = 360f - angle;
                    }
                    this.m_lineGSP.transform.localRotation = Quaternion.Euler(0f, 0f, angle + 180f);
                    // Length is the drag magnitude times 0.02, capped at 5, and m_StonePow undoes
                    // the factor: a 300-unit drag gives 6, capped to 5, for a power of 250.
                    float length = inputVec.magnitude * 0.02f;
                    if (length >= 5f)
                    {
                        length = 5f;
                    }
                    this.m_StonePow = length / 0.02f;
                    this.m_StoneVec.x = inputVec.x;
                    this.m_StoneVec.y = inputVec.y;
                    // Grows by a fixed 0.1 per frame, not by FrameT.
                    this.m_StoneBaseScale += 0.1f;
                    if (this.m_StoneBaseScale >= 1f)
                    {
                        this.m_StoneBaseScale = 1f;
                    }
                    this.m_lineGSP.transform.localScale = new Vector3(this.m_StoneBaseScale, this.m_StoneBaseScale + length, 1f);
                    return;
                }
                case Task.eSEQ.STONE_MOVE:
                {
                    // Waits while the fastest moving stone's GetMovePow is above 0.1; once it
                    // drops to 0.1 or less the stones count as stopped.
                    bool isMoving = false;
                    float movePow = 0f;
                    foreach (Stone moveStone in this.m_StoneArray)
                    {
                        if (moveStone.IsMove())
                        {
                            isMoving = true;
                            float pow = moveStone.GetMovePow();
                            if (pow > movePow)
                            {
                                movePow = pow;
                            }
                        }
                    }
                    if (isMoving && movePow <= 0.1f)
                    {
                        isMoving = false;
                    }
                    if (isMoving)
                    {
                        return;
                    }
                    Stone stone = this.m_StoneArray[this.m_StonePo];
                    // Scores the stone and snapshots Status.m_Life for POINT_CHECK; the friend
                    // display jumps by the point multiple minus one.
                    this.m_pointAdd = stone.PointCheck();
                    this.m_LifeBack.Copy(Status.m_Life);
                    TorrarioEIData multiple = stone.GetPointMultiple();
                    this.m_FriendDisp.Jump(multiple.Get() - 1);
                    int combo = Status.ComboCheck2(stone.GetStoneCollision());
                    // A non-negative combo result skips POINT_ADD_WAIT and waits 50 units in
                    // COMBO_BONUS_WAIT; otherwise the point display finishes first and the next
                    // step follows with no extra wait, since a wait of 0 runs out on the first
                    // decrement.
                    if (combo >= 0)
                    {
                        Status.m_ComboDispOver = true;
                        this.m_Wait = 50f;
                        this.m_Seq = Task.eSEQ.COMBO_BONUS_WAIT;
                    }
                    else
                    {
                        this.m_Wait = 0f;
                        this.m_Seq = Task.eSEQ.POINT_ADD_WAIT;
                    }
                    return;
                }
                case Task.eSEQ.POINT_ADD_WAIT:
                    if (Status.PointAddBusy())
                    {
                        return;
                    }
                    this.m_Wait -= TorrarioSystem.FrameT(1f);
                    if (this.m_Wait > 0f)
                    {
                        return;
                    }
                    Status.m_ComboDispOver = true;
                    Status.mComboDisp = true;
                    this.m_Wait = 0f;
                    this.m_Seq = Task.eSEQ.COMBO_BONUS_WAIT;
                    return;

                case Task.eSEQ.COMBO_BONUS_WAIT:
                    if (Status.PointAddBusy())
                    {
                        return;
                    }
                    if (!Status.m_ComboDispOver)
                    {
                        return;
                    }
                    this.m_Wait -= TorrarioSystem.FrameT(1f);
                    if (this.m_Wait > 0f)
                    {
                        return;
                    }
                    if (this.m_StonePo < this.m_StoneCount)
                    {
                        this.m_StoneArray[this.m_StonePo].EraseStone();
                    }
                    // With HP gone, the parea change and the next stone are skipped.
                    if (Status.m_HP.Get() <= 0)
                    {
                        this.m_Seq = Task.eSEQ.POINT_CHECK;
                    }
                    else
                    {
                        this.PAreaChange();
                        this.m_Seq = Task.eSEQ.GAME_INIT;
                        // With one stone per round m_StonePo goes from 0 to 1, which equals
                        // m_StoneCount, so every shot ends the round through POINT_CHECK; the
                        // GAME_INIT set above only takes effect when there are more stones.
                        this.m_StonePo++;
                        if (this.m_StonePo >= this.m_StoneCount)
                        {
                            this.m_Seq = Task.eSEQ.POINT_CHECK;
                        }
                    }
                    return;

                case Task.eSEQ.POINT_CHECK:
                {
                    // Adds the stone's points to the life snapshot from STONE_MOVE; reaching
                    // m_LifeMax parks the sequence in END_WAIT, otherwise the next round starts.
                    TorrarioEIData lifeAfter = new TorrarioEIData();
                    lifeAfter.Copy(this.m_LifeBack);
                    lifeAfter.Add(this.m_pointAdd);
                    if (lifeAfter.Ge(Status.m_LifeMax))
                    {
                        this.m_Seq = Task.eSEQ.END_WAIT;
                    }
                    else
                    {
                        this.m_RoundPo++;
                        this.m_Seq = Task.eSEQ.ROUND_INIT;
                    }
                    return;
                }
                // Nothing here advances the sequence; only EndCheck, at the top of each Main call,
                // can move it on to BATTLE_END.
                case Task.eSEQ.END_WAIT:
                    return;

                case Task.eSEQ.BATTLE_END:
                    // Waits for the BattleEnd task started by EndCheck to finish.
                    if (!con.IsTaskActive(this.m_Task))
                    {
                        this.m_Task = null;
                        this.m_Seq = Task.eSEQ.RESULT_CHECK;
                    }
                    return;

                case Task.eSEQ.RESULT_CHECK:
                    // On a win the friend data is updated with ToBecomeFriends and saved before
                    // the result task opens; a loss goes to the result without saving.
                    if (Status.IsWin())
                    {
                        this.m_FriendData.ToBecomeFriends();
                        Manage.Save();
                    }
                    this.m_ResultTask = new BattleResult(this.m_C001Obj, this.m_FriendData);
                    con.AddChildTask(this.m_ResultTask);
                    this.m_Seq = Task.eSEQ.RESULT;
                    return;

                case Task.eSEQ.RESULT:
                    // When the result task finishes, the controller is told to destroy this task.
                    if (!con.IsTaskActive(this.m_ResultTask))
                    {
                        this.m_ResultTask = null;
                        con.Destroy();
                    }
                    return;

                default:
                    return;
            }
        }

        /// <summary>
        /// States of Main's sequence; transitions are set explicitly in each case, not by the order
        /// listed here.
        /// </summary>
        private enum eSEQ
        {
            DO_NOTHING,
            INIT,
            ROUND_INIT,
            ROUND_MAIN,
            GAME_INIT,
            READY_SET,
            INPUT_WAIT,
            STONE_MOVE,
            POINT_ADD_WAIT,
            COMBO_BONUS_WAIT,
            POINT_CHECK,
            END_WAIT,
            BATTLE_END,
            RESULT_CHECK,
            RESULT
        }
    }
}
