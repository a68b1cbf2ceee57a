using SQLite4Unity3d;

/// <summary>
/// One row of the Person table that DataService creates and queries.
/// </summary>
public class Person
{
    [PrimaryKey, AutoIncrement]
    public int Id { get; set; }
    public string Name { get; set; }
    public string Surname { get; set; }
    public int Age { get; set; }
}
