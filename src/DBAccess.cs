/*
 * Wraps one SQLite connection and runs text commands on it. OpenDB must succeed before any command
 * method runs, and CloseDB releases the connection. Each command method creates a command, fills
 * it through PrepareCommand, runs it, then disposes it. PrepareCommand reopens the connection if
 * needed and attaches the optional transaction and parameters. ExecuteNonQueryV instead reuses one
 * command and one parameter set across many rows.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Data;
using Mono.Data.Sqlite;


[Serializable]

public class DBAccess
{
	/// <summary>
	/// The shared connection; null until OpenDB succeeds and again after CloseDB.
	/// </summary>
	private IDbConnection _dbcon;

	public virtual IDbConnection getDbCon()
	{
		return _dbcon;
	}

	/// <summary>
	/// Returned when no parameter names are given, so callers get an empty array rather than null.
	/// </summary>
	[NonSerialized] private static SqliteParameter[] gm_emptySqliteParameter = new SqliteParameter[0] { };
	/// <summary>
	/// p is the file path appended to Data Source=. The old connection is disposed only after the
	/// new one opens, so a failed open rethrows and leaves the previous one in place.
	/// </summary>
	public virtual void OpenDB(String p)
	{
		string connectionString = "Data Source=" + p;
		IDbConnection dbcon = null;
		try
		{
			dbcon = (IDbConnection)new SqliteConnection(connectionString);
			dbcon.Open(); //Open connection to the database.
		}
		catch (Exception)
		{
			dbcon.Dispose();
			throw;
		}

		if (_dbcon != null)
			_dbcon.Dispose();

		_dbcon = dbcon;

	}

	public virtual int ExecuteNonQuery(string cmdText, SqliteParameter[] @params)
	{
		return ExecuteNonQuery((IDbTransaction)null, cmdText, @params);
	}
	public virtual int ExecuteNonQuery(IDbTransaction trans, string cmdText, SqliteParameter[] @params)
	{
		IDbCommand cmd = getDbCon().CreateCommand();
		PrepareCommand(trans, cmd, cmdText, @params);
		int val = cmd.ExecuteNonQuery();
		cmd.Dispose();
		return val;
	}

	/// <summary>
	/// Creates one empty SqliteParameter per name, adds each to cmd and returns them so their
	/// values can be set for each row.
	/// </summary>
	System.Collections.IEnumerable __initParamNameArray(IDbCommand cmd, string[] paramsName)
	{
		SqliteParameter[] result;
		if (paramsName == null)
		{
			result = gm_emptySqliteParameter;
		}
		else
		{
			SqliteParameter[] params0 = new SqliteParameter[paramsName.Length];
			for (int i = 0; i != paramsName.Length; i++)
			{
				params0[i] = new SqliteParameter();
				params0[i].ParameterName = paramsName[i];
				cmd.Parameters.Add(params0[i]);
			}
			result = params0;
		}
		return result;
	}
	/// <summary>
	/// For each item in dats, getData is called with (item, index, parameter name) for every
	/// parameter, then the command runs once. For example, two names and three items give six
	/// getData calls and three executions.
	/// </summary>
	public virtual void ExecuteNonQueryV(IDbTransaction trans, string cmdText, System.Collections.IEnumerable dats, string[] paramsName, Boo.Lang.ICallable getData)
	{
		IDbCommand cmd = getDbCon().CreateCommand();
		SqliteParameter[] paramList;
		int i;
		try
		{
			cmd.Connection = _dbcon;
			cmd.CommandText = cmdText;
			cmd.CommandType = CommandType.Text;
			cmd.Transaction = trans;
			paramList = (SqliteParameter[])__initParamNameArray(cmd, paramsName);
			System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(dats);
			while (enumerator.MoveNext())
			{
				object data = enumerator.Current;
				i = 0;
				{
					SqliteParameter[] tmp = paramList;
					for (int i_1 = 0, len = tmp.Length; i_1 < len; i_1++)
					{
						SqliteParameter param = tmp[i_1];
						param.Value = getData.Call(new object[]{
							data,
							i,
							param.ParameterName
						});
						UnityScript.Lang.UnityRuntimeServices.Update(enumerator, data);
						i++;
					}
				}
				cmd.ExecuteNonQuery();
			}
		}
		finally
		{
			cmd.Dispose();
		}
	}

	public virtual IDataReader ExcuteReader(string cmdText, SqliteParameter[] @params)
	{
		return ExcuteReader((IDbTransaction)null, cmdText, @params);
	}
	/// <summary>
	/// The command is disposed in finally right after the reader is created, and nothing here
	/// disposes the returned reader.
	/// </summary>
	public virtual IDataReader ExcuteReader(IDbTransaction trans, string cmdText, SqliteParameter[] @params)
	{
		IDbCommand cmd = null;

		try
		{
			cmd = getDbCon().CreateCommand();
			PrepareCommand(trans, cmd, cmdText, @params);
			IDataReader reader = cmd.ExecuteReader();

			return reader;
		}
		finally
		{
			if (cmd != null)
				cmd.Dispose();
		}
	}
	public virtual int ExecuteScalar(string cmdText, SqliteParameter[] @params)
	{
		return ExecuteScalar((IDbTransaction)null, cmdText, @params);
	}
	public virtual int ExecuteScalar(IDbTransaction trans, string cmdText, SqliteParameter[] @params)
	{
		IDbCommand cmd = null;

		try
		{
			cmd = getDbCon().CreateCommand();
			PrepareCommand(trans, cmd, cmdText, @params);
			object val = cmd.ExecuteScalar();
			// The first column of the first row is converted to int; for example, a COUNT(*)
			// result of 5L becomes 5.
			return System.Convert.ToInt32(val);
		}
		finally
		{
			if (cmd != null)
				cmd.Dispose();
		}
	}

	private void PrepareCommand(IDbCommand cmd, string cmdText, SqliteParameter[] parameters)
	{
		PrepareCommand(null, cmd, cmdText, parameters);
	}
	private void PrepareCommand(IDbTransaction trans, IDbCommand cmd, string cmdText, SqliteParameter[] parameters)
	{
		// Reopens the shared connection when it is not open, so every command runs on an open
		// connection.
		if (_dbcon.State != ConnectionState.Open)
			_dbcon.Open();

		cmd.Connection = _dbcon;
		cmd.CommandText = cmdText;
		cmd.CommandType = CommandType.Text;
		cmd.Transaction = trans;

		if (parameters != null)
		{
			for (int i = 0; i < parameters.Length; i++)
				cmd.Parameters.Add(parameters[i]);
		}
	}

	public virtual void CreateTable(string name, UnityScript.Lang.Array col, UnityScript.Lang.Array colType, bool isPrimary)
	{
		CreateTable(null, name, col, colType, isPrimary);
	}
	public virtual void CreateTable(IDbTransaction trans, string name, UnityScript.Lang.Array col, UnityScript.Lang.Array colType, bool isPrimary)
	{
		// col [id,name] with colType [INTEGER,TEXT] and isPrimary builds CREATE TABLE t(id INTEGER
		// PRIMARY KEY, name TEXT). Only the first column can be the primary key.
		string query = "CREATE TABLE " + name + "("
			+ col[0] + " " + colType[0] + (isPrimary == true ? " PRIMARY KEY" : "");

		for (int i = 1; i < col.length; i++)
			query += ", " + col[i] + " " + colType[i];
		query += ")";

		IDbCommand cmd = getDbCon().CreateCommand();
		PrepareCommand(trans, cmd, query, null);
		//표 생성 쿼리 실행
		cmd.ExecuteNonQuery();
		cmd.Dispose();
	}

	public virtual void CloseDB()
	{
		if (_dbcon != null)
		{
			_dbcon.Dispose();
			_dbcon = null;
		}
		System.GC.Collect();
	}
}
