/*
 * Maps one row of the questions table for SQLite4Unity3d: the question text, four option texts, a
 * 1-based Answer index and a remark, with ToString for logging.
 */
using SQLite4Unity3d;

public class Questions
{
    /// <summary>
    /// The parameterless constructor lets the SQLite mapper create an instance for each row it
    /// reads.
    /// </summary>
    public Questions() {}

    [PrimaryKey, AutoIncrement]
    public int Id { get; set; }
    public string Question { get; set; }
    public string Opt1 { get; set; }
    public string Opt2 { get; set; }
    public string Opt3 { get; set; }
    public string Opt4 { get; set; }
    /// <summary>
    /// 1-based: 1 means Opt1 and 4 means Opt4.
    /// </summary>
    public int Answer { get; set; }
    public string Remark { get; set; }
    public override string ToString()
    {
        return string.Format("[Questions: Id={0}, Question={1},  Option1={2}, Option2={3}, Option3={4}, Option4={5}, Answer={6}, Remark={7}]", Id, Question,  Opt1, Opt2, Opt3, Opt4, Answer, Remark);
    }
}
