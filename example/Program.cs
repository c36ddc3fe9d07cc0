using System;
using System.Data;
using DataLayer;

// Usage: dotnet run --project example -- [idDepartment ...]
DataTable Departments(params string[] ids) {
    var table = new DataTable("Departments");
    table.Columns.Add("idDepartment");
    foreach (var id in ids) {
        table.Rows.Add(id);
    }
    return table;
}

AllAuxTables Create(bool isAdmin) {
    DataTable Empty() => new DataTable();
    return new AllAuxTables(Empty(), Empty(), Empty(), Empty(), Empty(), Empty(), Empty(), Empty(), Empty(), Empty(), Empty(), Empty(), Empty(), Empty(), Empty(), Empty(), Empty(), Empty(), Empty(), Empty(), Empty(), Departments(args), Empty(), Empty(), isAdmin);
}

var user = Create(false);
Console.WriteLine(user.ListDepartments);
Console.WriteLine(Create(true).ListDepartments);

// Departments replaced by a table with no rows: the filter is built again from it.
user.Departments = Departments();
user.LoadListDepartments(false);
Console.WriteLine(user.ListDepartments);
