/*
 * Shows a friend's stone stock: Init attaches a tamaST prefab under the panel and puts a number
 * display on it with the friend's GetCount1 value.
 */
namespace Valrabex.Battle.Curling
{
    using Valrabex;
    using Valrabex.GameData;
    using Torrario.Common;
    using System;
    using UnityEngine;

    public sealed class StoneInfoPanel : TorrarioGameObject
    {
        private FriendData m_FriendData;

        private DrawNum m_StockNum;
        private eSEQ m_Seq;

        public void Init(FriendData friendData)
        {
            this.m_FriendData = friendData;
            GameObject original = ResourceManager.GetObject("tamaST");
            GameObject child = UnityEngine.Object.Instantiate<GameObject>(original);
            child.transform.SetParent(base.transform);
            // The number sits 0.55 to the right of the prefab's origin and in front at z -0.1, at
            // scale 1.1; it is set once, and nothing here updates it later.
            this.m_StockNum = DrawNum.Create(child, "number_ap", DrawNum.eALIGN.CENTER);
            this.m_StockNum.SetPositionXYZ(0.55f, 0f, -0.1f);
            this.m_StockNum.SetScale(1.1f);
            this.m_StockNum.SetNum(this.m_FriendData.GetCount1());
        }

        private void Update()
        {
        }

        public void SetStroke(int stroke)
        {
        }

        private enum eSEQ
        {
            INIT,
            MOVE
        }
    }
}
