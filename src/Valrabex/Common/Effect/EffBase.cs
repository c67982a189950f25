namespace Valrabex.Common.Effect
{
    using Torrario.Common;

    /// <summary>
    /// Base class for effects. Busy reports m_bBusy. Pause and Continue toggle m_Pause, which subclasses
    /// check in their own updates.
    /// </summary>
    public class EffBase : TorrarioGameObject
    {
        protected TorrarioGameObject m_gObj;
        protected bool m_bBusy;
        protected bool m_Pause;

        public virtual bool Busy()
        {
            return this.m_bBusy;
        }

        public virtual void Continue()
        {
            this.m_Pause = false;
        }

        public virtual void In(float wait = 0f)
        {
        }

        public virtual void Out(float wait = 0f)
        {
        }

        public virtual void Pause()
        {
            this.m_Pause = true;
        }

        public virtual void Remove()
        {
        }
    }
}
