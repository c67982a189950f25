/*
 * Advances INIT, MESSAGE and EXIT on successive Main calls without creating any objects, then
 * removes itself on the third call. Init and Exit do nothing; Task starts this for "final"
 * requests.
 */
namespace Valrabex.Event
{
    sealed class OpenFinalStageTask : Torrario.Common.ITorrarioTask
    {
        enum eSEQ
        {
            INIT,
            MESSAGE,
            EXIT,
        }
        eSEQ m_Seq = eSEQ.INIT;

        public void Init(Torrario.Common.ITorrarioTaskControl con)
        { }

        public void Main(Torrario.Common.ITorrarioTaskControl con)
        {
            switch (m_Seq)
            {
                case eSEQ.INIT:
                    {
                        m_Seq = eSEQ.MESSAGE;
                    }
                    break;
                case eSEQ.MESSAGE:
                    {
                        m_Seq = eSEQ.EXIT;
                    }
                    break;
                case eSEQ.EXIT:
                    {
                        con.Destroy();
                    }
                    break;
            }
        }

        public void Exit(Torrario.Common.ITorrarioTaskControl con)
        { }
    }
}
