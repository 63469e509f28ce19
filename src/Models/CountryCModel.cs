/*
 * Reads the country and state lookup lists through one database context that the instance holds,
 * selecting only the needed columns in the query and building the result objects in memory. Both
 * methods log a failure and return an empty list instead of throwing, so callers cannot tell an
 * error from no rows.
 */
using SelreNor.WebAPI.DBModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Hosting;

namespace SelreNor.WebAPI.Models
{
    public class CountryCModel
    {
        SelreNorDBEntities frontDB = new SelreNorDBEntities();

        public List<Country> getCountries()
        {
            try
            {
                // The anonymous projection limits the SQL to ID and Title. AsEnumerable moves the
                // Country construction into memory, because Entity Framework does not allow a
                // mapped entity to be constructed inside a query.
                return frontDB.Countries.Select(cnt => new { ID = cnt.ID, Title = cnt.Title })
                                        .AsEnumerable()
                                        .Select(x => new Country
                                        {
                                            ID = x.ID,
                                            Title = x.Title
                                        }).ToList();
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getAllCountries", ex);
                return new List<Country>();
            }
        }

        public List<State> getStates(int cntID)
        {
            try
            {
                // This filter is deferred and runs only when ToList enumerates, so an unknown
                // cntID yields an empty list.
                IQueryable<State> states = frontDB.States.Where(st => st.CountryId == cntID);

                return states.Select(st => new { ID = st.ID, Title = st.Title, CountryId = st.CountryId, Abbreviation = st.Abbreviation })
                             .AsEnumerable()
                             .Select(x => new State
                             {
                                 ID = x.ID,
                                 Title = x.Title,
                                 CountryId = x.CountryId,
                                 Abbreviation = x.Abbreviation
                             }).ToList();
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getAllState", ex);
                return new List<State>();
            }
        }
    }
}
