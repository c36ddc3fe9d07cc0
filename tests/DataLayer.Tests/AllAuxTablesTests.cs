/*
 * Tests for AllAuxTables, built through Create with one DataTable per constructor slot and a
 * departments table from Departments. They check that each of the 24 DataTable properties returns
 * the table passed for it, and how ListDepartments is derived from the idDepartment rows: quoted
 * and comma-separated for a non-administrator, empty for an administrator, a placeholder when
 * there are no rows, and rebuilt by LoadListDepartments.
 */
using System.Data;
using System.Linq;
using DataLayer;
using Xunit;

namespace DataLayer.Tests
{
    public class AllAuxTablesTests
    {
        /// <summary>
        /// Expected list for a non-administrator with no department rows, quoted like a real id.
        /// </summary>
        private const string Placeholder = "'88ef540a-3a00-4187-9cd8-89bd5877e692'";

        /// <summary>
        /// Zero ids still gives the idDepartment column, just no rows.
        /// </summary>
        private static DataTable Departments(params string[] ids) {
            var table = new DataTable("Departments");
            table.Columns.Add("idDepartment");
            foreach (var id in ids) {
                table.Rows.Add(id);
            }
            return table;
        }

        // Each table is named after the property it must come back under.
        private static AllAuxTables Create(DataTable departments, bool isAdmin) {
            DataTable Named(string name) => new DataTable(name);
            // Arguments are positional, so departments must stay in the 22nd slot and isAdmin
            // last.
            return new AllAuxTables(Named("BreakType"), Named("Countries"), Named("Devices"), Named("DevicesType"), Named("Functions"), Named("Roles"), Named("Holidays"), Named("MovimentsType"), Named("Nationalities"), Named("Profiles"), Named("Parameters"), Named("Skills"), Named("AptitudeExams"), Named("OperationalRequirements"), Named("TaskManagementProfile"), Named("TaskManagementUnits"), Named("SystemAuditType"), Named("Contingent"), Named("MovimentsReasons"), Named("Constructions"), Named("CostCenter"), departments, Named("Employees"), Named("ProfessionalCategory"), isAdmin);
        }

        [Fact]
        public void EachTableComesBackUnderItsOwnProperty() {
            var tables = Create(Departments(), false);
            var properties = typeof(AllAuxTables).GetProperties().Where(p => p.PropertyType == typeof(DataTable)).ToList();
            // Adding a DataTable property means updating this count and Create.
            Assert.Equal(24, properties.Count);
            foreach (var property in properties) {
                // A swapped constructor argument shows up here as a TableName mismatch.
                Assert.Equal(property.Name, ((DataTable)property.GetValue(tables)).TableName);
            }
        }

        [Fact]
        public void NonAdministratorGetsEachDepartmentIdQuoted() {
            Assert.Equal("'id1', 'id2'", Create(Departments("id1", "id2"), false).ListDepartments);
        }

        [Fact]
        public void AdministratorGetsNoDepartmentFilter() {
            Assert.Equal("", Create(Departments("id1", "id2"), true).ListDepartments);
        }

        [Fact]
        public void NonAdministratorWithoutDepartmentsGetsPlaceholderId() {
            Assert.Equal(Placeholder, Create(Departments(), false).ListDepartments);
        }

        [Fact]
        public void LoadingAgainAfterReplacingDepartmentsGivesNewList() {
            var tables = Create(Departments("id1"), false);
            tables.Departments = Departments("id3", "id4");
            // The assertion expects id3 and id4, with no trace of id1.
            tables.LoadListDepartments(false);
            Assert.Equal("'id3', 'id4'", tables.ListDepartments);
        }
    }
}
