/*
 * Holds one set of lookup DataTables handed in together and builds, from the departments table, a
 * single string of department ids. The constructor assigns every table before calling
 * LoadListDepartments, which reads Departments, so that call must stay last. For an admin the
 * string is empty. Otherwise it lists each row's idDepartment in single quotes, separated by comma
 * and space.
 */
using System.Data;

namespace DataLayer
{
    public class AllAuxTables
    {
        public DataTable AptitudeExams { get; set; }
        public DataTable BreakType { get; set; }
        public DataTable Constructions { get; set; }
        public DataTable Contingent { get; set; }
        public DataTable CostCenter { get; set; }
        public DataTable Countries { get; set; }
        public DataTable Departments { get; set; }
        public DataTable Devices { get; set; }
        public DataTable DevicesType { get; set; }
        public DataTable Employees { get; set; }
        public DataTable Functions { get; set; }
        public DataTable Holidays { get; set; }
        public DataTable MovimentsReasons { get; set; }
        public DataTable MovimentsType { get; set; }
        public DataTable Nationalities { get; set; }
        public DataTable OperationalRequirements { get; set; }
        public DataTable Parameters { get; set; }
        public DataTable ProfessionalCategory { get; set; }
        public DataTable Profiles { get; set; }
        public DataTable Roles { get; set; }
        public DataTable Skills { get; set; }
        public DataTable SystemAuditType { get; set; }
        public DataTable TaskManagementProfile { get; set; }
        public DataTable TaskManagementUnits { get; set; }
        public string ListDepartments { get; set; }

        /// <summary>
        /// The parameter order differs from the property order below, so positional callers must
        /// follow this signature rather than the property list.
        /// </summary>
        public AllAuxTables(DataTable breakType, DataTable countries, DataTable devices, DataTable devicesType, DataTable functions, DataTable roles, DataTable holidays, DataTable movimentsType, DataTable nationalities, DataTable profiles, DataTable parameters, DataTable skills, DataTable aptitudeExams, DataTable operationalRequirements, DataTable taskManagementProfile, DataTable taskManagementUnits, DataTable systemAuditType, DataTable contingent, DataTable movimentsReasons, DataTable constructions, DataTable costCenter, DataTable departments, DataTable employees, DataTable professionalCategory, bool isAdmin) {
            AptitudeExams = aptitudeExams;
            BreakType = breakType;
            Constructions = constructions;
            Contingent = contingent;
            CostCenter = costCenter;
            Countries = countries;
            Departments = departments;
            Devices = devices;
            DevicesType = devicesType;
            Employees = employees;
            Functions = functions;
            Holidays = holidays;
            MovimentsReasons = movimentsReasons;
            MovimentsType = movimentsType;
            Nationalities = nationalities;
            OperationalRequirements = operationalRequirements;
            Parameters = parameters;
            ProfessionalCategory = professionalCategory;
            Profiles = profiles;
            Roles = roles;
            Skills = skills;
            SystemAuditType = systemAuditType;
            TaskManagementProfile = taskManagementProfile;
            TaskManagementUnits = taskManagementUnits;
            LoadListDepartments(isAdmin);
        }

        /// <summary>
        /// Public, so it can be called again to rebuild ListDepartments, for example after
        /// Departments is replaced; it overwrites the earlier value.
        /// </summary>
        public void LoadListDepartments(bool isAdmin) {
            var sb = new System.Text.StringBuilder();
            if (!isAdmin) {
                var ids = new System.Collections.Generic.List<string>();
                // When isAdmin is false, Departments must not be null here, or reading Rows
                // throws.
                foreach (DataRow dr in Departments.Rows) {
                    // Each value is wrapped in quotes as it stands, so rows with ids a and b end
                    // up as "'a', 'b'".
                    ids.Add($"'{dr["idDepartment"]}'");
                }
                // With no rows, one fixed quoted id is used instead, so a non-admin never gets an
                // empty list.
                if (ids.Count == 0) {
                    ids.Add("'88ef540a-3a00-4187-9cd8-89bd5877e692'");
                }
                sb.Append(string.Join(", ", ids));
            }
            // On the admin path the builder is never written to, so ListDepartments becomes an
            // empty string rather than null.
            ListDepartments = sb.ToString();
        }
    }
}
