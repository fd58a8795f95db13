/// <summary>
/// A method to call when something ends, e.g. kept in Tweener.onFinished. A one-shot delegate is
/// removed from its list after it has been called once.
/// </summary>
public class EventDelegate
{
    public delegate void Callback();

    public bool oneShot;

    private Callback m_Callback;

    public EventDelegate(Callback call, bool oneShot)
    {
        m_Callback = call;
        this.oneShot = oneShot;
    }

    public void Execute()
    {
        if (m_Callback != null)
        {
            m_Callback();
        }
    }
}
