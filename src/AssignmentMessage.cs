/*
 * Carries a user name and a manager name together as one value.
 */
using System.Web;

public class AssignmentMessage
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
