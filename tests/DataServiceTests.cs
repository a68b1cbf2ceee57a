/*
 * Checks DataService against the packaged KBCDB2.s3db: its twenty questions with ids 1 to 20,
 * lookups by id, and the Person rows that CreateDB seeds and CreatePerson adds. Each test gets its
 * own new persistent data path. The assembly attribute runs tests one at a time, since
 * Application's data path and Engine are static and shared.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class DataServiceTests
{
    readonly DataService ds;

    public DataServiceTests()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "quiz-" + Guid.NewGuid());
        ds = new DataService("KBCDB2.s3db");
    }

    [Fact]
    public void QuestionsComeFromThePackagedDatabase()
    {
        Assert.Equal(20, ds.TotalQuestionsCount());
        Assert.Equal(Enumerable.Range(1, 20), ds.GetAllQuestions().Select(q => q.Id));
        Assert.Equal("What is the largest ocean on Earth?", Assert.Single(ds.GetQuestionbyId(3)).Question);
        Assert.Empty(ds.GetQuestionbyId(21));
    }

    [Fact]
    public void PersonsAreCreatedFoundAndAdded()
    {
        ds.CreateDB();
        Assert.Equal(new[] { "Tom", "Fred", "John", "Roberto" }, ds.GetPersons().Select(p => p.Name));
        Assert.Equal(4, Assert.Single(ds.GetPersonsNamedRoberto()).Id);
        Assert.Null(ds.GetJohnny());
        Assert.Equal(5, ds.CreatePerson().Id);
        Assert.Equal(5, ds.GetJohnny().Id);
        // A second CreateDB brings the table back to the four seeded rows, dropping the one that
        // CreatePerson added.
        ds.CreateDB();
        Assert.Equal(4, ds.GetPersons().Count());
    }
}
