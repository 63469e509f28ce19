/*
 * Holds one user's ID, name and role; RoleId is nullable, so a user may have no role.
 */
using System;
using System.Web;

public class AutocompleteUser
{
    public Int32 ID
    {
        get;
        set;
    }

    public string UserName
    {
        get;
        set;
    }

    public Int32? RoleId
    {
        get;
        set;
    } 

    public string RoleName
    {
        get;
        set;
    }
}
