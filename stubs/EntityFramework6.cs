// Stand-in for the two Entity Framework 6 types that EmployeeDetailCModel uses (EF6 reaches no
// database here): the ObjectContext of the EF Core context, whose ExecuteStoreCommand runs a
// command written for SQL Server with its [bracketed] names quoted the PostgreSQL way.
namespace System.Data.Entity.Infrastructure
{
    using System.Data.Entity.Core.Objects;

    public interface IObjectContextAdapter
    {
        ObjectContext ObjectContext { get; }
    }
}

namespace System.Data.Entity.Core.Objects
{
    using System.Text.RegularExpressions;
    using Microsoft.EntityFrameworkCore;

    public class ObjectContext
    {
        private readonly DbContext context;

        public ObjectContext(DbContext context)
        {
            this.context = context;
        }

        public int ExecuteStoreCommand(string commandText, params object[] parameters)
        {
            return context.Database.ExecuteSqlRaw(Regex.Replace(commandText, @"\[([^\]]+)\]", "\"$1\""), parameters);
        }
    }
}
