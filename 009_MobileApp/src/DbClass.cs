/*
 * Opens a single SQLite database file, with one synchronous and one asynchronous connection, each
 * created on first use and cached in static fields. The file path comes from the platform's
 * ISQLite implementation, resolved through the Xamarin.Forms DependencyService. Every DbClass
 * instance copies the two shared connections into its own fields, so new instances don't open the
 * file again. CreateDateBaseTable then creates the table for each entity type through the async
 * connection.
 */
using static MobileApp.Entity;
using Plugin.Connectivity;
using SQLite;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MobileApp
{
    public class DbClass
    {
	public SQLiteConnection conn;
	public SQLiteAsyncConnection connAsync;
	public static SQLiteConnection _conn;
	public static SQLiteAsyncConnection _connAsync;
	/// <summary>
	/// Returns the cached synchronous connection, opening it through GetConn only while the static
	/// field is still null.
	/// </summary>
	public static SQLiteConnection GetConnection()
	{
	    if (_conn == null)
		_conn = GetConn();
	    return (_conn);
	}

	public static SQLiteAsyncConnection GetAsyncConnection()
	{
	    if (_connAsync == null)
		_connAsync = GetAsyncConn();
	    return (_connAsync);
	}

	/// <summary>
	/// Each call opens a new connection, so the rest of the class goes through GetConnection to
	/// reuse one. ReadWrite with Create opens the file or creates it if it is missing, and
	/// FullMutex puts SQLite in serialized mode so threads can share the connection.
	/// </summary>
	public static SQLiteConnection GetConn()
	{
	    var databaseName = "mydb.db";
	    var path = DependencyService.Get<ISQLite>().GetDatabasePath(databaseName);
	    return (new SQLiteConnection(path, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex));
	}

	/// <summary>
	/// This is the asynchronous counterpart of GetConn, opened on the same file with the same
	/// flags.
	/// </summary>
	public static SQLiteAsyncConnection GetAsyncConn()
	{
	    var databaseName = "mydb.db";
	    var path = DependencyService.Get<ISQLite>().GetDatabasePath(databaseName);
	    return (new SQLiteAsyncConnection(path, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex));
	}

	public DbClass()
	{
	    conn = GetConnection();
	    connAsync = GetAsyncConnection();
	}

	/// <summary>
	/// The tables are created one after another, and CreateTableAsync leaves an existing table in
	/// place. If one call throws, the tables after it are skipped, those already created remain,
	/// and the exception is rethrown to the caller.
	/// </summary>
	public async Task CreateDateBaseTable()
	{
	    try
	    {
		await connAsync.CreateTableAsync<Entity.AppSettings>();
		await connAsync.CreateTableAsync<Entity.UpdateTableLog>();
		await connAsync.CreateTableAsync<Entity.User>();
		await connAsync.CreateTableAsync<Entity.LoginToUser>();
		await connAsync.CreateTableAsync<Entity.Logins>();
		await connAsync.CreateTableAsync<Entity.DayType>();
		await connAsync.CreateTableAsync<Entity.MarkTypeValue>();
		await connAsync.CreateTableAsync<Entity.MarkResultType>();
		await connAsync.CreateTableAsync<Entity.Department>();
		await connAsync.CreateTableAsync<Entity.Skud>();
		await connAsync.CreateTableAsync<Entity.Bill>();
		await connAsync.CreateTableAsync<Entity.Discipline>();
		await connAsync.CreateTableAsync<Entity.Bell>();
		await connAsync.CreateTableAsync<Entity.Period>();
		await connAsync.CreateTableAsync<Entity.Room>();
		await connAsync.CreateTableAsync<Entity.DepartmentGroup>();
		await connAsync.CreateTableAsync<Entity.Teacher>();
		await connAsync.CreateTableAsync<Entity.Lesson>();
		await connAsync.CreateTableAsync<Entity.DirectionType>();
		await connAsync.CreateTableAsync<Entity.MarkValue>();
		await connAsync.CreateTableAsync<Entity.MarkResult>();
		await connAsync.CreateTableAsync<Entity.InstituteToDiscipline>();
		await connAsync.CreateTableAsync<Entity.Schedule>();
		await connAsync.CreateTableAsync<Entity.ScheduleToWeek>();
		await connAsync.CreateTableAsync<Entity.Calendar>();
		await connAsync.CreateTableAsync<Entity.FoodTransaction>();
		await connAsync.CreateTableAsync<Entity.BillReplenishment>();
		await connAsync.CreateTableAsync<Entity.DisciplineToPeriod>();
		await connAsync.CreateTableAsync<Entity.News>();
		await connAsync.CreateTableAsync<Entity.Chat>();
		await connAsync.CreateTableAsync<Entity.CMessage>();
		await connAsync.CreateTableAsync<Entity.KshpHash>();
		await connAsync.CreateTableAsync<Entity.Subscribe>();
		await connAsync.CreateTableAsync<Entity.NotifySettings>();
		await connAsync.CreateTableAsync<Entity.UserFiles>();
		await connAsync.CreateTableAsync<Entity.TeacherFiles>();
		await connAsync.CreateTableAsync<Entity.Presence>();
		await connAsync.CreateTableAsync<Entity.Card>();
		await connAsync.CreateTableAsync<Entity.Late>();
	    }
	    catch { throw; }
	}
    }
}
