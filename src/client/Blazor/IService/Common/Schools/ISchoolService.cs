/*
 * Contract for searching schools by text with at most maxResults matches; SchoolService implements
 * it over HTTP.
 */
using MitaLix.ClockWorksClientPortal.Entity.Common;

namespace MitaLix.ClockWorksClientPortal.Client.IService.Common.Schools
{
    public interface ISchoolService
    {
        Task<IEnumerable<SchoolModel>> SearchSchoolListAsync(string searchText, int maxResults);
    }
}
