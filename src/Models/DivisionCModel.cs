/*
 * Reads divisions from the SelreNorDBEntities context and returns them as lists of Division or
 * sp_GetDivisionForCalendar_Result objects. Each method picks a few columns into anonymous
 * objects, calls AsEnumerable, and then builds fresh result objects in memory from those values.
 * All methods share one context per instance. Each method catches any exception, logs it through
 * LogHandling.ErrorLog and returns an empty list, so a caller sees a failure the same as no rows.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Web.Http.Description;
using System.Security.Cryptography;
using SelreNor.WebAPI.DBModel;
using System.Data;

namespace SelreNor.WebAPI.Models
{
    public class DivisionCModel
    {
        /// <summary>
        /// One context is created with the instance and reused by every call on it.
        /// </summary>
        private SelreNorDBEntities frontDB = new SelreNorDBEntities();
        /// <summary>
        /// Returns every division, filling only ID, Name, Abbreviation and OldDivisionID; other
        /// Division properties keep their defaults.
        /// </summary>
        public List<Division> getAllDivisions()
        {
            try
            {                
                // The anonymous projection runs in the database query. Division is only built
                // after AsEnumerable, because LINQ to Entities cannot construct a mapped entity
                // type inside a query.
                return frontDB.Divisions.Select(cnt => new {
                    ID = cnt.ID,
                    Name = cnt.Name,
                    Abbreviation = cnt.Abbreviation,
                    OldDivisionID = cnt.OldDivisionID})
                .AsEnumerable()
                .Select(x => new Division() { ID = x.ID,
                    Name = x.Name,
                    Abbreviation = x.Abbreviation,
                    OldDivisionID = x.OldDivisionID}).ToList();
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getAllDivisions", ex);
                return new List<Division>();
            }

        }

        /// <summary>
        /// Runs the calendar stored procedure for userID and copies only ID, Name and Abbreviation
        /// into new result objects.
        /// </summary>
        public List<sp_GetDivisionForCalendar_Result> getDivisionForCalendar(int userID)
        {
            try
            {
                return frontDB.sp_GetDivisionForCalendar(userID).
                    Select(div => new
                    {
                        ID = div.ID,
                        Name = div.Name,
                        Abbreviation = div.Abbreviation
                    })
                    .AsEnumerable()
                    .Select(x => new sp_GetDivisionForCalendar_Result()
                    {
                        ID = x.ID,
                        Name = x.Name,
                        Abbreviation = x.Abbreviation
                    })
                    .ToList();
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getAllDivisions", ex);
                return new List<sp_GetDivisionForCalendar_Result>();
            }
        }

        public List<Division> getDivisionByUser(int userId)
        {
            try
            {
                // FirstOrDefault yields null for an unknown userId, so reading RoleId throws; the
                // catch below then turns that into an empty list. The next line queries the same
                // row a second time.
                int? roleId = frontDB.EmployeeDetails.FirstOrDefault(a => a.ID == userId).RoleId;
                int? divisionId = frontDB.EmployeeDetails.FirstOrDefault(a => a.ID == userId).DivisionId;

                // Role checks come before the division check, so a Manager stays limited to its own
                // division even in the division All.
                if(roleId == (int)Common.Common.Roles.Manager)
                {
                    // Collects the user's DivisionId values and returns the divisions with
                    // matching IDs. For example, DivisionId 3 gives [3], so only division 3 comes
                    // back. A null DivisionId matches nothing and gives an empty list. Unlike
                    // getAllDivisions, Abbreviation is left unset in every branch here.
                    var usrDivisionlist = frontDB.EmployeeDetails.Where(a => a.ID == userId).Select(usr => usr.DivisionId).ToList();
                    return frontDB.Divisions.Where(d => usrDivisionlist.Contains(d.ID))
                        .Select(cnt => new
                        {
                            ID = cnt.ID,
                            Name = cnt.Name,
                            OldDivisionID = cnt.OldDivisionID
                        }).AsEnumerable().Select(x => new Division()
                        {
                            ID = x.ID,
                            Name = x.Name,
                            OldDivisionID = x.OldDivisionID
                        }).ToList();
                }
                else if(roleId == (int)Common.Common.Roles.SystemAdmin)
                {
                    // A SystemAdmin sees every division, whatever division the user is in.
                    return frontDB.Divisions.
                        Select(cnt => new
                        {
                            ID = cnt.ID,
                            Name = cnt.Name,
                            OldDivisionID = cnt.OldDivisionID
                        })
                        .AsEnumerable()
                        .Select(x => new Division()
                        {
                            ID = x.ID,
                            Name = x.Name,
                            OldDivisionID = x.OldDivisionID
                        }).ToList();
                }
                else if(divisionId == (int)Common.Common.DivisionFilter.All) 
                {
                    // Users in the division All see every division.
                    return frontDB.Divisions.
                        Select(cnt => new
                        {
                            ID = cnt.ID,
                            Name = cnt.Name,
                            OldDivisionID = cnt.OldDivisionID
                        })
                        .AsEnumerable()
                        .Select(x => new Division()
                        {
                            ID = x.ID,
                            Name = x.Name,
                            OldDivisionID = x.OldDivisionID
                        }).ToList();
                }
                else
                {
                    // Same lookup as the Manager branch: any other role outside the division All
                    // sees only its own division.
                    var usrDivisionlist = frontDB.EmployeeDetails.Where(a => a.ID == userId).Select(usr => usr.DivisionId).ToList();
                    return frontDB.Divisions.Where(d => usrDivisionlist.Contains(d.ID))
                        .Select(cnt => new
                        {
                            ID = cnt.ID,
                            Name = cnt.Name,
                            OldDivisionID = cnt.OldDivisionID
                        }).AsEnumerable().Select(x => new Division()
                        {
                            ID = x.ID,
                            Name = x.Name,
                            OldDivisionID = x.OldDivisionID
                        }).ToList();
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a userId with no employee row, ends here with an empty
                // list.
                LogHandling.ErrorLog("getDivisionByUser", ex);
                return new List<Division>();
            }

        }
    }
}
