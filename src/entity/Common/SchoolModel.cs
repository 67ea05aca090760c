/*
 * A school as the search API returns it: an id and a display name.
 */
using System;

namespace MitaLix.ClockWorksClientPortal.Entity.Common
{
    public class SchoolModel
    {
        public Guid SchoolId { get; set; }
        public string SchoolName { get; set; }
    }
}
