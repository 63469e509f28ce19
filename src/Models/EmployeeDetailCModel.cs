/*
 * Reads and writes employee records, logins, passwords, device tokens and the staging data used
 * for employee sync. All methods share the one context in frontDB, so entities loaded by one call
 * stay tracked for later calls on the same instance. Most changes are saved with
 * CustomSaveChanges("Admin"), while stored-procedure calls are followed by SaveChanges.
 * employeeLogin builds on getAllEmployee and createUserDevice, and the reset tokens that
 * createUser and resetPasswordRequest store are used up by resetPassword. Most methods catch every
 * exception, often log it, and return an empty list, false or null, so to a caller a failure looks
 * the same as no data; getStageEmployeeCount and getSyncEmployee let exceptions through.
 */
#region NameSpaces
using SelreNor.WebAPI.DBModel;
using SelreNor.WebAPI.Model;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Configuration;

#endregion NameSpaces

namespace SelreNor.WebAPI.Models
{
    /// <summary>
    /// EmployeeDetailCModel
    /// </summary>
    public class EmployeeDetailCModel
    {
        /// <summary>
        /// One context per instance, shared by every method below; all reads and saves in this
        /// class go through it, and nothing here disposes it.
        /// </summary>
        SelreNorDBEntities frontDB = new SelreNorDBEntities();
        /// <summary>
        /// Helper used for password encoding and checks, random tokens, image and Base64
        /// conversion, and sending mail.
        /// </summary>
        Common.Common common = new Common.Common();

        #region project manager

        /// <summary>
        /// Get Project Manager for calendar
        /// </summary>
        /// <param name="userID"></param>
        /// <returns>List<EmployeeDetail></returns>
        public List<sp_GetProjectManagerForCalendar_Result> getProjectManagerForCalendar(int userID)
        {
            List<sp_GetProjectManagerForCalendar_Result> empList = new List<sp_GetProjectManagerForCalendar_Result>(); ;
            try
            {
                // The procedure's rows are filtered and copied in memory, keeping only rows whose
                // ProjectManager has text. Each result is a new object with just ID and
                // ProjectManager set, and every other column is left at its default.
                empList = frontDB.sp_GetProjectManagerForCalendar(userID).Where(emp => string.IsNullOrEmpty(emp.ProjectManager) == false).Select(emp => new { ID = emp.ID, ProjectManager = emp.ProjectManager }).AsEnumerable().Select(x => new sp_GetProjectManagerForCalendar_Result()
                {
                    ID = x.ID,
                    ProjectManager = x.ProjectManager,
                }).ToList();
            }
            catch (Exception e)
            {
                // Any failure is logged, and the caller gets an empty list, the same as when no
                // project managers are found.
                LogHandling.ErrorLog("getProjectManagerForCalendar", e);

                empList = new List<sp_GetProjectManagerForCalendar_Result>();
            }
            return empList;
        }

        #endregion project manager

        #region stage employee

        /// <summary>
        /// Get stage employee count
        /// </summary>
        /// <returns>int</returns>
        public int getStageEmployeeCount()
        {
            // ToList runs the query and loads every staging row, and the count is taken from that
            // list; this is the table that importManagerToStagEmployeeDetail truncates and
            // refills.
            int count = frontDB.StagEmployeeDetails.Select(emp => emp).ToList().Count();
            return count;
        }

        #endregion stage employee

        #region All employee

        /// <summary>
        /// Get all employee
        /// </summary>
        /// <returns>List<EmployeeDetail></returns>
        public List<EmployeeDetail> getAllEmployee()
        {
            List<EmployeeDetail> empList;
            try
            {
                // Both joins are left joins (into plus DefaultIfEmpty), so an employee with no
                // matching role or division is still returned, with RoleName or DivisionName null.
                // The (int?) casts let the nullable RoleId and DivisionId be compared with the key
                // columns.
                empList = (from emp in frontDB.EmployeeDetails
                           join rl in frontDB.Roles on emp.RoleId equals (int?)rl.ID into rlj
                           from rl in rlj.DefaultIfEmpty()
                           join div in frontDB.Divisions on emp.DivisionId equals (int?)div.ID into drv
                           from div in drv.DefaultIfEmpty()
                           select new
                           {
                               // The anonymous projection is the query sent to the database; after
                               // AsEnumerable each row is copied into a new EmployeeDetail that
                               // the context does not track, so changing these objects and saving
                               // does not update the table.
                               emp.ID,
                               emp.OldEmpId,
                               emp.Firstname,
                               emp.Lastname,
                               emp.EmailAddress,
                               emp.Password,
                               emp.PhoneNumber,
                               emp.AddressLine1,
                               emp.AddressLine2,
                               emp.AddressLine3,
                               emp.State,
                               emp.Country,
                               emp.Street,
                               emp.Town,
                               emp.PostCode,
                               emp.datCommenced,
                               emp.CountryID,
                               emp.StateID,
                               emp.ProfileImage,
                               emp.DivisionId,
                               emp.IsActive,
                               emp.ResetPasswordToken,
                               emp.LastSyncDate,
                               emp.RoleId,
                               emp.CompanyName,
                               RoleName = rl.Title,
                               DivisionName = div.Name
                           }).AsEnumerable().Select(x => new EmployeeDetail()
                           {
                               ID = x.ID,
                               OldEmpId = x.OldEmpId,
                               Firstname = x.Firstname,
                               Lastname = x.Lastname,
                               EmailAddress = x.EmailAddress,
                               Password = x.Password,
                               PhoneNumber = x.PhoneNumber,
                               AddressLine1 = x.AddressLine1,
                               AddressLine2 = x.AddressLine2,
                               AddressLine3 = x.AddressLine3,
                               State = x.State,
                               Country = x.Country,
                               Street = x.Street,
                               Town = x.Town,
                               PostCode = x.PostCode,
                               datCommenced = x.datCommenced,
                               CountryID = x.CountryID,
                               StateID = x.StateID,
                               ProfileImage = x.ProfileImage,
                               DivisionId = x.DivisionId,
                               IsActive = x.IsActive,
                               ResetPasswordToken = x.ResetPasswordToken,
                               LastSyncDate = x.LastSyncDate,
                               RoleId = x.RoleId,
                               CompanyName = x.CompanyName,
                               RoleName = x.RoleName,
                               DivisionName = x.DivisionName
                           }).ToList();
            }
            catch (Exception e)
            {
                // On error the list is empty rather than null, so callers such as employeeLogin
                // can still use FirstOrDefault on it.
                LogHandling.ErrorLog("getAllEmployee", e);

                empList = new List<EmployeeDetail>();
            }
            return empList;
        }

        /// <summary>
        /// Get autocomplete user
        /// </summary>
        /// <returns>List<AutocompleteUser></returns>
        public List<AutocompleteUser> getAutocompleteUser()
        {
            List<AutocompleteUser> userList;
            try
            {
                // A left join on Roles keeps users who have no role, with RoleName null. UserName
                // is first and last name joined by one space, so a user "Ann" "Lee" becomes "Ann
                // Lee", and a null part leaves an empty string on that side.
                userList = (from emp in frontDB.EmployeeDetails
                            join rl in frontDB.Roles on emp.RoleId equals (int?)rl.ID into rlj
                            from rl in rlj.DefaultIfEmpty()
                            select new { emp.ID, emp.Firstname, emp.Lastname, emp.RoleId, RoleName = rl.Title }).AsEnumerable().Select(x => new AutocompleteUser()
                            {
                                ID = x.ID,
                                UserName = x.Firstname + " " + x.Lastname,
                                RoleId = x.RoleId,
                                RoleName = x.RoleName,
                            }).ToList();
            }
            catch (Exception e)
            {
                LogHandling.ErrorLog("getAutocompleteUser", e);

                userList = new List<AutocompleteUser>();
            }
            return userList;
        }

        /// <summary>
        /// Get role based user
        /// </summary>
        /// <param name="userID"></param>
        /// <returns>List<sp_GetRoleBasedUser_Result></returns>
        public List<sp_GetRoleBasedUser_Result> getRoleBasedUser(int userID)
        {
            List<sp_GetRoleBasedUser_Result> empList;
            try
            {
                // The procedure's rows are copied into new result objects that keep only ID,
                // UserName, RoleId and RoleName.
                empList = frontDB.sp_GetRoleBasedUser(userID).Select(emp => new { ID = emp.ID, UserName = emp.UserName, RoleId = emp.RoleId, RoleName = emp.RoleName }).AsEnumerable().Select(x => new sp_GetRoleBasedUser_Result()
                {
                    ID = x.ID,
                    UserName = x.UserName,
                    RoleId = x.RoleId,
                    RoleName = x.RoleName,
                }).ToList();
            }
            catch (Exception e)
            {
                LogHandling.ErrorLog("getAllEmployee", e);

                // A failure gives an empty list, the same as a user for whom the procedure returns
                // no rows.
                empList = new List<sp_GetRoleBasedUser_Result>();
            }
            return empList;
        }

        #endregion All employee

        #region employee login

        /// <summary>
        /// employee login
        /// </summary>
        /// <param name="email"></param>
        /// <param name="password"></param>
        /// <param name="deviceToken"></param>
        /// <returns>EmployeeDetail</returns>
        public EmployeeDetail employeeLogin(string email, string password, UserDeviceToken deviceToken)
        {
            EmployeeDetail empDetail;
            try
            {
                // Every employee is loaded, and the match is made in memory, because
                // VerifyPassword is a C# method that runs against each stored value. The email
                // comparison is therefore exact and case-sensitive, and the first row whose email
                // matches and whose password verifies is returned.
                empDetail = getAllEmployee().FirstOrDefault(emp => emp.EmailAddress == email && common.VerifyPassword(password, emp.Password));

                // A device token is stored only after a login succeeds and only when the token
                // string has text; a missing or empty token still lets the login succeed.
                if (empDetail != null && deviceToken != null && !string.IsNullOrEmpty(deviceToken.DeviceToken))
                {
                    // The result of createUserDevice is ignored, so a device that fails to save
                    // does not block the login.
                    createUserDevice(empDetail.ID, deviceToken.DeviceToken, deviceToken.DeviceType);
                }
            }
            catch (Exception e)
            {
                LogHandling.ErrorLog("employeeLogin", e);

                // Any exception gives null, the same result as a wrong email or password.
                empDetail = null;
            }
            return empDetail;
        }

        #endregion employee login

        #region create user

        /// <summary>
        /// create user
        /// </summary>
        /// <param name="stgEmployee"></param>
        /// <returns>bool</returns>
        public bool createUser(EmployeeDetail stgEmployee)
        {
            var isSuccess = false;

            try
            {
                // Any existing row with the same email address makes creation fail with false.
                // Nothing is written and no mail is sent.
                EmployeeDetail empDetail = frontDB.EmployeeDetails.Where(ed => ed.EmailAddress == stgEmployee.EmailAddress).FirstOrDefault();
                if (empDetail != null)
                {
                    isSuccess = false;
                }
                else
                {
                    EmployeeDetail newEmp = new EmployeeDetail();
                    newEmp.OldEmpId = stgEmployee.OldEmpId;
                    newEmp.Firstname = stgEmployee.Firstname;
                    newEmp.Lastname = stgEmployee.Lastname;
                    newEmp.EmailAddress = stgEmployee.EmailAddress;
                    // The plain password from the input is stored only in the form
                    // EncodePasswordToBase64 returns, the same form that VerifyPassword checks at
                    // login.
                    newEmp.Password = common.EncodePasswordToBase64(stgEmployee.Password);
                    newEmp.PhoneNumber = stgEmployee.PhoneNumber;
                    // When AddressLine1 is null, it is built from Street and PostCode with a space
                    // between them; for example, "12 High St" and "4000" give "12 High St 4000".
                    // If both are null the result is a single space.
                    newEmp.AddressLine1 = stgEmployee.AddressLine1 != null ? stgEmployee.AddressLine1 : stgEmployee.Street + " " + stgEmployee.PostCode;
                    newEmp.AddressLine2 = stgEmployee.AddressLine2;
                    newEmp.AddressLine3 = stgEmployee.AddressLine3;
                    newEmp.State = stgEmployee.State;
                    newEmp.Country = stgEmployee.Country;
                    newEmp.Street = stgEmployee.Street;
                    newEmp.Town = stgEmployee.Town;
                    newEmp.PostCode = stgEmployee.PostCode;
                    // The commencement date is always the current time from
                    // GetCurrentAESTDateTime; any datCommenced in the input is ignored.
                    // ProfileImage is not copied here because the file name depends on the new ID.
                    newEmp.datCommenced = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                    newEmp.DivisionId = stgEmployee.DivisionId;
                    newEmp.CountryID = stgEmployee.CountryID;
                    newEmp.StateID = stgEmployee.StateID;
                    newEmp.IsActive = stgEmployee.IsActive;
                    newEmp.RoleId = stgEmployee.RoleId;
                    newEmp.CompanyName = stgEmployee.CompanyName;

                    var addEmp = frontDB.EmployeeDetails.Add(newEmp).Entity;

                    // This first save gives the new row its ID, which the token, the image file
                    // name and the second save below all depend on. From here on the employee
                    // exists even if a later step throws.
                    int i = frontDB.CustomSaveChanges("Admin");
                    if (addEmp != null)
                    {
                        // The new row is looked up again by its ID; the reset token and image name
                        // are set on this object and written by the second save.
                        EmployeeDetail emailTemplate = frontDB.EmployeeDetails.First(ed => ed.ID == addEmp.ID);

                        // A 20-character random token is stored as ResetPasswordToken, and the
                        // welcome mail carries it in its reset link so the new user can set a
                        // password through resetPassword.
                        string token = common.RandomString(20);
                        emailTemplate.ResetPasswordToken = token;

                        // The input ProfileImage is treated as Base64 image data. It is decoded
                        // and saved as img-{ID}.jpg in the folder named by the ProfileImage app
                        // setting, so an employee with ID 42 gets img-42.jpg.
                        if (!string.IsNullOrEmpty(stgEmployee.ProfileImage))
                        {
                            using (var imgData = common.Base64ToImage(stgEmployee.ProfileImage))
                                imgData.Save(HttpContext.Current.Server.MapPath(ConfigurationManager.AppSettings["ProfileImage"]) + "img-" + addEmp.ID + ".jpg");

                            // The input object is changed too: its ProfileImage now holds the file
                            // name in place of the Base64 data.
                            stgEmployee.ProfileImage = "img-" + addEmp.ID + ".jpg";

                            emailTemplate.ProfileImage = stgEmployee.ProfileImage;
                        }
                        frontDB.CustomSaveChanges("Admin");

                        // The welcome mail body comes from User-Welcome.html in the EmailTemplate
                        // folder. Each $$...$$ placeholder is replaced with an image URL, an app
                        // link, the user's name or the reset URL, all built from app settings.
                        StringReader strEmailBody = new StringReader(File.ReadAllText(HttpContext.Current.Server.MapPath(ConfigurationManager.AppSettings["EmailTemplate"]) + "User-Welcome.html"));
                        string body = strEmailBody.ReadToEnd();
                        body = body.Replace("$$flofano$$", ConfigurationManager.AppSettings["EmailTemplateURL"] + "flofano.png");
                        body = body.Replace("$$logo$$", ConfigurationManager.AppSettings["EmailTemplateURL"] + "Logo.png");
                        body = body.Replace("$$PlayStore$$", ConfigurationManager.AppSettings["EmailTemplateURL"] + "play-store.png");
                        body = body.Replace("$$AppStore$$", ConfigurationManager.AppSettings["EmailTemplateURL"] + "app-store.png");
                        body = body.Replace("$$UserName$$", newEmp.Firstname + " " + newEmp.Lastname);

                        body = body.Replace("$$AndroidImg$$", ConfigurationManager.AppSettings["EmailTemplateURL"] + "androidnew.png");
                        body = body.Replace("$$IphoneImg$$", ConfigurationManager.AppSettings["EmailTemplateURL"] + "iphonenew.png");
                        body = body.Replace("$$AndroidURL$$", ConfigurationManager.AppSettings["AndroidAPP"]);
                        body = body.Replace("$$IphoneURL$$", ConfigurationManager.AppSettings["IPhoneAPP"]);
                        body = body.Replace("$$ProfileUrl$$", ConfigurationManager.AppSettings["ProfileUrl"]);
                        body = body.Replace("$$ResetUrl$$", WebConfigurationManager.AppSettings["AppBaseUrl"] + "reset-password?token=" + token);

                        // The mail goes to the address given in the input. If sending throws, the
                        // catch returns false even though both saves have already run.
                        common.SendEMail(stgEmployee.EmailAddress, "Welcome To FrontLine", body, string.Empty);
                    }
                    isSuccess = true;
                }
            }
            catch (Exception e)
            {
                LogHandling.ErrorLog("createUser", e);
                isSuccess = false;
            }

            return isSuccess;
        }

        #endregion create user

        #region update user

        /// <summary>
        /// update user
        /// </summary>
        /// <param name="stgEmployee"></param>
        /// <returns>bool</returns>
        public bool updateUser(EmployeeDetail stgEmployee)
        {
            var isSuccess = false;

            try
            {
                // First throws when no employee has this ID; the catch then returns false without
                // logging.
                EmployeeDetail emp = frontDB.EmployeeDetails.First(ed => ed.ID == stgEmployee.ID);

                emp.Firstname = stgEmployee.Firstname;
                emp.Lastname = stgEmployee.Lastname;
                // An empty email or password in the input keeps the stored value, so the password
                // is re-encoded only when a new one is sent.
                if (!string.IsNullOrEmpty(stgEmployee.EmailAddress))
                {
                    emp.EmailAddress = stgEmployee.EmailAddress;
                }
                if (!string.IsNullOrEmpty(stgEmployee.Password))
                {
                    emp.Password = common.EncodePasswordToBase64(stgEmployee.Password);
                }
                emp.PhoneNumber = stgEmployee.PhoneNumber;
                // The same AddressLine1 fallback as createUser applies: when AddressLine1 is null
                // it is rebuilt from Street and PostCode.
                emp.AddressLine1 = stgEmployee.AddressLine1 != null ? stgEmployee.AddressLine1 : stgEmployee.Street + " " + stgEmployee.PostCode;
                emp.AddressLine2 = stgEmployee.AddressLine2;
                emp.AddressLine3 = stgEmployee.AddressLine3;
                emp.State = stgEmployee.State;
                emp.Country = stgEmployee.Country;
                emp.Street = stgEmployee.Street;
                emp.Town = stgEmployee.Town;
                emp.PostCode = stgEmployee.PostCode;
                // A null datCommenced keeps the stored date. Fields such as ProfileImage,
                // DivisionId and IsActive are always overwritten, even with null.
                emp.datCommenced = stgEmployee.datCommenced ?? emp.datCommenced;
                emp.DivisionId = stgEmployee.DivisionId;
                // ProfileImage is stored exactly as given and no image file is written here,
                // unlike createUser, which decodes the image and saves the file name.
                emp.ProfileImage = stgEmployee.ProfileImage;
                emp.CountryID = stgEmployee.CountryID;
                emp.StateID = stgEmployee.StateID;
                emp.OldEmpId = stgEmployee.OldEmpId;
                emp.IsActive = stgEmployee.IsActive;
                emp.RoleId = stgEmployee.RoleId;
                emp.CompanyName = stgEmployee.CompanyName;

                int i = frontDB.CustomSaveChanges("Admin");

                isSuccess = true;
            }
            catch (Exception)
            {
                // Errors are swallowed without logging, so the caller learns only that the update
                // did not happen.
                isSuccess = false;
            }

            return isSuccess;
        }

        #endregion update user

        #region sync  functions

        /// <summary>
        /// getSyncEmployee
        /// </summary>
        /// <returns>List<sp_CompareStagToEmployee_Result></returns>
        public List<sp_CompareStagToEmployee_Result> getSyncEmployee()
        {
            List<sp_CompareStagToEmployee_Result> empList = null;

            // Each row from the compare procedure is joined to Divisions by edDivisionId when it
            // has a value, and by DivisionId otherwise. Only rows with IsSync true are kept, and
            // there is no catch, so errors reach the caller.
            empList = (from emp in frontDB.sp_CompareStagToEmployee()
                       join div in frontDB.Divisions on emp.edDivisionId ?? emp.DivisionId equals (int?)div.ID into drv
                       from div in drv.DefaultIfEmpty()
                       where emp.IsSync == true
                       select new { emp, div }).ToList()
                                .AsEnumerable().Select(x => new sp_CompareStagToEmployee_Result()
                                {
                                    ID = x.emp.ID,
                                    EmployeeId = x.emp.EmployeeId,
                                    Firstname = x.emp.Firstname,
                                    edFirstname = x.emp.edFirstname,
                                    Lastname = x.emp.Lastname,
                                    edLastname = x.emp.edLastname,
                                    EmailAddress = x.emp.EmailAddress,
                                    edEmailAddress = x.emp.edEmailAddress,
                                    PhoneNumber = x.emp.PhoneNumber,
                                    edPhoneNumber = x.emp.edPhoneNumber,
                                    OldEmpId = x.emp.OldEmpId,
                                    AddressLine2 = x.emp.AddressLine2,
                                    edAddressLine2 = x.emp.edAddressLine2,
                                    AddressLine3 = x.emp.AddressLine3,
                                    edAddressLine3 = x.emp.edAddressLine3,
                                    State = x.emp.State,
                                    edState = x.emp.edState,
                                    Country = x.emp.Country,
                                    edCountry = x.emp.edCountry,
                                    Street = x.emp.Street,
                                    edStreet = x.emp.edStreet,
                                    Town = x.emp.Town,
                                    edTown = x.emp.edTown,
                                    PostCode = x.emp.PostCode,
                                    edPostCode = x.emp.edPostCode,
                                    DivisionId = x.emp.DivisionId,
                                    edDivisionId = x.emp.edDivisionId,
                                    IsActive = x.emp.IsActive,
                                    IsSync = x.emp.IsSync,
                                    CountryID = x.emp.CountryID,
                                    StateID = x.emp.StateID,
                                    ProfileImage = !string.IsNullOrEmpty(x.emp.ProfileImage) ? common.ImageToBase64(HttpContext.Current.Server.MapPath(ConfigurationManager.AppSettings["ProfileImage"]) + x.emp.ProfileImage) : "",
                                    UserStatus = x.emp.UserStatus,
                                    Password = string.Empty,
                                    datCommenced = x.emp.datCommenced,
                                    eddatCommenced = x.emp.eddatCommenced,
                                    LastSyncDate = x.emp.LastSyncDate,
                                    RoleId = x.emp.RoleId,
                                    RoleName = x.emp.RoleName,
                                    DivisionName = x.div != null ? x.div.Name : string.Empty,
                                    CompanyName = x.emp.CompanyName
                                }).ToList();

            // ProfileImage in the result is the image file's contents in Base64, read from the
            // ProfileImage folder, or "" when no name is stored. Password is always blanked, and
            // DivisionName is empty when no division matched.
            return empList;
        }

        /// <summary>
        /// import Manager To StagEmployee Detail
        /// </summary>
        /// <returns></returns>
        public void importManagerToStagEmployeeDetail(List<StagEmployeeDetail> stagEmpLists, List<Division> divisionList)
        {
            try
            {
                // Each division is sent to its import procedure on its own; a failure is logged
                // and the loop moves on to the next division.
                if (divisionList != null)
                {
                    foreach (Division div in divisionList)
                    {
                        try
                        {
                            frontDB.sp_ImportManagerToDivision(div.OldDivisionID, div.Name, div.Abbreviation);
                            frontDB.SaveChanges();
                        }
                        catch (Exception e)
                        {
                            LogHandling.ErrorLog("importManagerToStagEmployeeDetail", e);
                        }
                    }
                }

                // A null staging list skips the whole staging step, so the table is neither
                // truncated nor re-stamped.
                if (stagEmpLists != null)
                {
                    ObjectContext objCtx = ((IObjectContextAdapter)frontDB).ObjectContext;

                    // The staging table is emptied before the new rows go in, so it holds only
                    // this import's employees. If an insert below fails, the outer catch stops the
                    // loop and leaves the table partly filled.
                    objCtx.ExecuteStoreCommand("TRUNCATE TABLE [StagEmployeeDetail]");

                    // The LastSyncDetail row for SyncList.SyncEmployee gets the current time, or
                    // is created if missing. This happens before the employee inserts, so the date
                    // is updated even when those inserts fail.
                    var lastSyncDetailVM = frontDB.LastSyncDetails.Select(lsync => lsync).Where(ls => ls.SyncFor == (int)SyncList.SyncEmployee).FirstOrDefault();
                    if (lastSyncDetailVM != null)
                    {
                        lastSyncDetailVM.LastSyncDate = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                        int i = frontDB.CustomSaveChanges("Admin");
                    }
                    else
                    {
                        LastSyncDetail newlastSync = new LastSyncDetail();
                        newlastSync.SyncFor = (int)SyncList.SyncEmployee;
                        newlastSync.LastSyncDate = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);

                        var addLastSync = frontDB.LastSyncDetails.Add(newlastSync);

                        int i = frontDB.CustomSaveChanges("Admin");
                    }

                    foreach (StagEmployeeDetail emp in stagEmpLists)
                    {
                        // Each staging employee goes through the import procedure one at a time. A
                        // null or DateTime.MinValue commencement date is passed as null, and a
                        // DivisionId of 0 is passed as null, so a DivisionId of 0 never reaches
                        // the procedure as a division key.
                        frontDB.sp_ImportManagerToStagEmployeeDetail(emp.OldEmpId, emp.Firstname, emp.Lastname, emp.EmailAddress, emp.PhoneNumber, emp.AddressLine1, emp.AddressLine2, emp.AddressLine3, emp.State, emp.Country, emp.Street, emp.Town, emp.PostCode, emp.datCommenced != null && emp.datCommenced != DateTime.MinValue ? emp.datCommenced : null, emp.DivisionId == 0 ? null : emp.DivisionId, emp.Status);
                        frontDB.SaveChanges();
                    }
                }
            }
            catch (Exception e)
            {
                // The method returns nothing, so callers cannot tell whether the import finished;
                // errors are only logged.
                LogHandling.ErrorLog("importManagerToStagEmployeeDetail", e);
            }
        }

        /// <summary>
        /// Get last sync detail
        /// </summary>
        /// <param name="lastsyncFor"></param>
        /// <returns></returns>
        public LastSyncDetail getLastSyncDetail(int lastsyncFor)
        {
            LastSyncDetail lastSyncDetailVM;
            try
            {
                // The result is a new, untracked copy of the first row with the given SyncFor
                // value, or null when there is no such row or the query fails.
                lastSyncDetailVM = (from lsd in frontDB.LastSyncDetails.Where(lsd => lsd.SyncFor == lastsyncFor) select new { ID = lsd.ID, SyncFor = lsd.SyncFor, LastSyncDate = lsd.LastSyncDate }).AsEnumerable().Select(x => new LastSyncDetail()
                {
                    ID = x.ID,
                    SyncFor = x.SyncFor,
                    LastSyncDate = x.LastSyncDate
                }).FirstOrDefault();
            }
            catch (Exception e)
            {
                LogHandling.ErrorLog("getLastSyncDetail", e);
                lastSyncDetailVM = null;
            }

            return lastSyncDetailVM;
        }

        /// <summary>
        /// Stage user Sync
        /// </summary>
        /// <returns>bool</returns>
        public bool stageUserSync()
        {
            try
            {
                // The sync procedure does the work; the method returns true unless the call
                // throws, and that exception is not logged.
                frontDB.sp_SyncStageUser();
                frontDB.SaveChanges();

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion sync  functions

        #region check user email exist

        /// <summary>
        /// check user email exist
        /// </summary>
        /// <param name="email"></param>
        /// <param name="empID"></param>
        /// <returns>bool</returns>
        public bool checkUserEmailExist(string email, string empID)
        {
            try
            {
                EmployeeDetail employeeDetail = null;
                // The result is true when no other employee uses the email, meaning the address is
                // free. A null empID, or the literal string "null", checks every employee.
                // Otherwise that ID is left out, so an employee keeping their own email passes;
                // for example, empID "7" with an email used only by employee 7 gives true.
                if (empID != null && empID != "null")
                {
                    // Text that is not a number makes Convert.ToInt32 throw, and the catch then
                    // reports the email as free (true).
                    int newEmpId = Convert.ToInt32(empID);
                    employeeDetail = frontDB.EmployeeDetails.Where(emp => emp.EmailAddress == email && emp.ID != newEmpId).FirstOrDefault();
                }
                else
                {
                    employeeDetail = frontDB.EmployeeDetails.Where(emp => emp.EmailAddress == email).FirstOrDefault();
                }

                return employeeDetail == null;
            }
            catch (Exception)
            {
                return true;
            }
        }

        #endregion check user email exist

        #region reset password functions

        /// <summary>
        /// reset password
        /// </summary>
        /// <param name="password"></param>
        /// <param name="token"></param>
        /// <returns>bool</returns>
        public bool resetPassword(string password, string token)
        {
            var isSuccess = false;

            // An empty or null token fails at once without touching the database.
            if (string.IsNullOrEmpty(token))
            {
                return isSuccess;
            }

            try
            {
                // First throws when no employee holds this token, so an unknown or already-used
                // token ends in the catch and returns false.
                EmployeeDetail emp = frontDB.EmployeeDetails.First(ed => ed.ResetPasswordToken == token);
                if (emp != null)
                {
                    emp.Password = common.EncodePasswordToBase64(password);
                    // Clearing the token after the password is set means one token can reset the
                    // password only once.
                    emp.ResetPasswordToken = null;   //done to disable token

                    int i = frontDB.CustomSaveChanges("Admin");
                    isSuccess = true;
                }
                else
                {
                    isSuccess = false;
                }
            }
            catch (Exception)
            {
                return isSuccess;
            }
            return isSuccess;
        }

        /// <summary>
        /// change password
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="oldPwd"></param>
        /// <param name="newPwd"></param>
        /// <returns>string</returns>
        public string changePasswordByUserID(int userID, string oldPwd, string newPwd)
        {
            try
            {
                // The user is loaded by ID, and the old password is checked in memory with
                // VerifyPassword. "Incorrect" covers both an unknown ID and a wrong old password,
                // and "Fail" means an exception.
                var emp = frontDB.EmployeeDetails.Where(emp1 => emp1.ID == userID).AsEnumerable().Where(emp1 => common.VerifyPassword(oldPwd, emp1.Password)).FirstOrDefault();
                if (emp != null)
                {
                    emp.Password = common.EncodePasswordToBase64(newPwd);

                    int i = frontDB.CustomSaveChanges("Admin");
                    return "Success";
                }
                else
                {
                    return "Incorrect";
                }
            }
            catch (Exception)
            {
                return "Fail";
            }
        }

        /// <summary>
        /// reset password request
        /// </summary>
        /// <param name="email"></param>
        /// <returns>bool</returns>
        public bool resetPasswordRequest(string email)
        {
            var isSuccess = false;

            try
            {
                // First throws when the email is unknown, so an unknown address returns false and
                // no mail is sent.
                EmployeeDetail emp = frontDB.EmployeeDetails.First(ed => ed.EmailAddress == email);
                if (emp != null)
                {
                    string token = common.RandomString(20);
                    emp.ResetPasswordToken = token;

                    // The new 20-character token is saved before the mail is built, so if the
                    // template or mail step throws, the token is already stored while the method
                    // returns false.
                    int i = frontDB.CustomSaveChanges("Admin");

                    ///send email to user
                    StringReader strEmailBody = new StringReader(File.ReadAllText(HttpContext.Current.Server.MapPath(ConfigurationManager.AppSettings["EmailTemplate"]) + "ResetPassword.html"));
                    string Url = WebConfigurationManager.AppSettings["AppBaseUrl"];
                    string body = strEmailBody.ReadToEnd();
                    body = body.Replace("$$flofano$$", ConfigurationManager.AppSettings["EmailTemplateURL"] + "flofano.png");
                    body = body.Replace("$$logo$$", ConfigurationManager.AppSettings["EmailTemplateURL"] + "Logo.png");
                    body = body.Replace("$$UserName$$", emp.Firstname + " " + emp.Lastname);

                    body = body.Replace("$$AndroidImg$$", ConfigurationManager.AppSettings["EmailTemplateURL"] + "androidnew.png");
                    body = body.Replace("$$IphoneImg$$", ConfigurationManager.AppSettings["EmailTemplateURL"] + "iphonenew.png");
                    body = body.Replace("$$AndroidURL$$", ConfigurationManager.AppSettings["AndroidAPP"]);
                    body = body.Replace("$$IphoneURL$$", ConfigurationManager.AppSettings["IPhoneAPP"]);

                    body = body.Replace("$$ResetUrl$$", Url + "reset-password?token=" + token);

                    common.SendEMail(email, "FrontLine - Password Reset Request", body, string.Empty);

                    isSuccess = true;
                }
                else
                {
                    isSuccess = false;
                }
            }
            catch (Exception)
            {
                return isSuccess;
            }
            return isSuccess;
        }

        #endregion reset password functions

        #region userDevice session functions

        /// <summary>
        /// create user device
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="deviceToken"></param>
        /// <param name="deviceType"></param>
        /// <returns></returns>
        public bool createUserDevice(int userID, string deviceToken, int deviceType)
        {
            try
            {
                // A device is matched on both user ID and token string. A repeat of the same pair
                // refreshes DeviceType and CreatedDate on the existing row instead of adding a
                // second one, while a new token for the same user adds a row.
                var chkUserDevice = frontDB.UserDevices.Where(ud => ud.UserID == userID && ud.DeviceToken == deviceToken).FirstOrDefault();
                if (chkUserDevice != null)
                {
                    chkUserDevice.DeviceToken = deviceToken;
                    chkUserDevice.DeviceType = deviceType;
                    chkUserDevice.UserID = userID;
                    chkUserDevice.CreatedDate = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                    int i = frontDB.CustomSaveChanges("Admin");
                }
                else
                {
                    UserDevice userDevice = new UserDevice();

                    userDevice.DeviceToken = deviceToken;
                    userDevice.DeviceType = deviceType;
                    userDevice.UserID = userID;
                    userDevice.CreatedDate = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);

                    var newUserDevice = frontDB.UserDevices.Add(userDevice);

                    int i = frontDB.CustomSaveChanges("Admin");
                }

                // True means the device row was saved, whether it was inserted or refreshed; false
                // means an exception, which is logged.
                return true;
            }
            catch (Exception e)
            {
                LogHandling.ErrorLog("createUserDevice", e);

                return false;
            }
        }

        /// <summary>
        /// Get user device
        /// </summary>
        /// <param name="userID"></param>
        public List<UserDevice> getUserDevice(int userID)
        {
            var userDeviceList = new List<UserDevice>();
            try
            {
                // The rows are copied into new, untracked UserDevice objects, and on error the
                // empty list set above is returned.
                userDeviceList = (from ud in frontDB.UserDevices.Where(ud => ud.UserID == userID) select new { ID = ud.ID, DeviceToken = ud.DeviceToken, DeviceType = ud.DeviceType, UserID = ud.UserID, CreatedDate = ud.CreatedDate }).AsEnumerable().Select(x => new UserDevice()
                {
                    ID = x.ID,
                    DeviceToken = x.DeviceToken,
                    DeviceType = x.DeviceType,
                    UserID = x.UserID,
                    CreatedDate = x.CreatedDate
                }).ToList();
            }
            catch (Exception e)
            {
                LogHandling.ErrorLog("getUserDevice", e);
            }
            return userDeviceList;
        }

        /// <summary>
        /// removeUserDevice
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="dToken"></param>
        public bool removeUserDevice(int userID, string dToken)
        {
            try
            {
                // A device is removed only when both user ID and token match. If no row matches,
                // nothing changes and the method still returns true, so false means only that an
                // exception was raised.
                var userDevice = frontDB.UserDevices.Where(ud => ud.UserID == userID && ud.DeviceToken == dToken).FirstOrDefault();
                if (userDevice != null)
                {
                    frontDB.UserDevices.Remove(userDevice);
                    frontDB.CustomSaveChanges("Admin");
                }
                return true;
            }
            catch (Exception e)
            {
                LogHandling.ErrorLog("removeUserDevice", e);
                return false;
            }
        }

        #endregion userDevice session functions
    }
}
