using System.Web;

/// <summary>
/// Holds the user and manager names used in a message.
/// </summary>
public class EVLAFENMessage
{
    public string UserName
    {
        get;
        set;
    }
    public string ManagerName
    {
        get;
        set;
    }
}
