// Stand-in for the SQLite4Unity3d namespace: the game's SQLite calls go to the real sqlite-net package
// (sqlite-net-pcl), whose SQLite namespace the project file imports for every file.
namespace SQLite4Unity3d { }
