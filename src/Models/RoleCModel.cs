/*
 * Reads role data for the user management screen through one database context per instance:
 * getUsersRoles returns all roles, and getUserAccessRole returns one role's per-module view, add,
 * edit and sync flags. Both methods query only the needed columns into an anonymous type, switch
 * to in-memory processing with AsEnumerable, then build the result objects. Both log and return an
 * empty list on any exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using SelreNor.WebAPI.DBModel;
using SelreNor.WebAPI.Common;

namespace SelreNor.WebAPI.Models
{
    public class RoleCModel
    {
        /// <summary>
        /// Context shared by both methods of this instance.
        /// </summary>
        private SelreNorDBEntities frontDB = new SelreNorDBEntities();
        private Common.Common common = new Common.Common();

        /// <summary>
        /// getUsersRoles() :
        /// used for getting roles to show on user management screen
        /// </summary>
        /// <returns> return a list of roles.</returns>
        public List<Role> getUsersRoles()
        {
            try
            {
                // Only ID, Title and Description are read, so other Role members stay at their
                // defaults in the returned objects.
                var _UserRoles = frontDB.Roles.Select(rol => new { rol.ID, rol.Title, rol.Description }).AsEnumerable().Select(x =>
                    new Role
                    {
                        ID = x.ID,
                        Title = x.Title,
                        Description = x.Description
                    }
                ).ToList();
                return _UserRoles;
            }
            catch (Exception e)
            {
                LogHandling.ErrorLog("getRole", e);
                // Callers get an empty list, never null, so a failed read looks the same as having
                // no roles.
                List<Role> _UserRoles = new List<Role>();
                return _UserRoles;
            }
        }

        /// <summary>
        /// getUserAccessRole(int roleID) :
        /// used for getting access for module wise
        /// </summary>
        /// <param name="roleID">roleId of selected role in user 
        ///                      managemwnt screen</param>
        /// <returns>return a role access list of select role </returns>
        public List<AccessRole> getUserAccessRole(int roleID)
        {
            try
            {
                // A roleID with no access rows yields an empty list, the same as the error path
                // below.
                var _UserRoleAccess = frontDB.AccessRoles.Where(rol => rol.RoleID == roleID).Select(rol => new { rol.ID, rol.RoleID, rol.ModuleName, rol.ViewAccess, rol.AddAccess, rol.EditAccess, rol.SyncAccess }).AsEnumerable().Select(x =>
                    new AccessRole
                    {
                        ID = x.ID,
                        RoleID = x.RoleID,
                        ModuleName = x.ModuleName,
                        ViewAccess = x.ViewAccess,
                        AddAccess = x.AddAccess,
                        EditAccess = x.EditAccess,
                        SyncAccess = x.SyncAccess,
                    }
                ).ToList();
                return _UserRoleAccess;
            }
            catch (Exception e)
            {
                LogHandling.ErrorLog("getUserAccessRole", e);
                List<AccessRole> _UserRoleAccess = new List<AccessRole>();
                return _UserRoleAccess;
            }
        }
    }
}
