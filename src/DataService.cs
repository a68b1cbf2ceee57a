using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

/// <summary>
/// Wraps one SQLite connection to a database file that lives in the persistent data path and is
/// copied there on first launch.
/// </summary>
public class DataService
{
	private SQLiteConnection _connection;

	public DataService(string DatabaseName)
	{
		var dbPath = string.Format(@"{0}/{1}", Application.persistentDataPath, DatabaseName);
		// The copy runs only when the file is missing, so a database already on the device is
		// never overwritten by the packaged one.
		if (!System.IO.File.Exists(dbPath))
		{
			Debug.Log("Database not in Persistent path");
			// If not, when this application is first launched
			// on a device, the database will be loaded from 
			// StreamingAssets into the persistent data path.
			// You will notice the database in the StreamingAssets
			// folder has no extension.  That is because if it 
			// did, Unity would do external compression of the file
			// and I would not be able to open it.  Android has this
			// feature built in so it can decompress the file.
			
			var loadDb = new WWW("jar:file://" + Application.dataPath + "!/assets/" + DatabaseName );  // this is the path to your Android StreamingAssets on the device
			// https://answers.unity3d.com/questions/501984/unity-android-streaming-assets-are-compressed.html?childToView=510618#answer-510618
			while(!loadDb.isDone) {}
			// then save to persistent path
			System.IO.File.WriteAllBytes(dbPath, loadDb.bytes);
			loadDb.Dispose();
            Debug.Log("~~~~~~~~Database written~~~~~~~");
        }
		// Opened read-write with Create, so a bad path yields an empty new database rather than an
		// error here.
		_connection = new SQLiteConnection(dbPath,SQLiteOpenFlags.ReadWrite|SQLiteOpenFlags.Create, false);
		Debug.Log("~~~~~~Final PATH: " + dbPath);
		
	}
    public void CreateDB() {
        // Drops the Person table first, so every call discards existing rows and reinserts the
        // same four.
        _connection.DropTable<Person>();
        _connection.CreateTable<Person>();
        _connection.InsertAll(new[]{
			new Person{
				Id = 1,
				Name = "Tom",
				Surname = "Perez",
				Age = 56
			},
			new Person{
				Id = 2,
				Name = "Fred",
				Surname = "Arthurson",
				Age = 16
			},
			new Person{
				Id = 3,
				Name = "John",
				Surname = "Doe",
				Age = 25
			},
			new Person{
				Id = 4,
				Name = "Roberto",
				Surname = "Huertas",
				Age = 37
			}
		});
    }
    #region Questions

    public IEnumerable<Questions> GetAllQuestions()
    {
        return _connection.Table<Questions>();
    }
    /// <summary>
    /// Returns a deferred query; callers must enumerate it, and an unknown id yields an empty
    /// sequence.
    /// </summary>
    public IEnumerable<Questions> GetQuestionbyId(int id)
    {
        return from q in _connection.Table<Questions>()
               where q.Id == id
               select q;
    }
    public int TotalQuestionsCount()
    {
        return _connection.Table<Questions>().Count();
    }
    #endregion
    #region Persons

    public IEnumerable<Person> GetPersons()
	{
        return _connection.Table<Person>();
    }
	
	public IEnumerable<Person> GetPersonsNamedRoberto()
	{
        return _connection.Table<Person>().Where(x => x.Name == "Roberto");
    }
	
	public Person GetJohnny()
	{
        // FirstOrDefault returns null when no row matches.
        return _connection.Table<Person>().Where(x => x.Name == "Johnny").FirstOrDefault();
    }
	
	public Person CreatePerson()
	{
		var p = new Person{
			Name = "Johnny",
			Surname = "Mnemonic",
			Age = 21
		};
		// AutoIncrement fills in the Id, so the returned object carries the new row's key.
		_connection.Insert(p);
        return p;
    }

    #endregion

    
}
