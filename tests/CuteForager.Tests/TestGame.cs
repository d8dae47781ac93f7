using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// the game as a fresh process: a new world, the game's static state as at start, a save folder of its own,
// then the start's own loading of the scenes; driven by the player's commands
public class TestGame
{
	public readonly string DataPath;
	
	public TestGame(string dataPath = null, int seed = 7)
	{
		DataPath = dataPath ?? Directory.CreateTempSubdirectory("cuteforager-test").FullName;
		// Each start goes back to the invariant culture, so a culture set by another test does not
		// carry over.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// A new save folder gets a new server. A restart on the same folder keeps the server and
		// the levels it holds.
		if(dataPath == null || TestServer.Server == null)
			TestServer.Fresh();
		Engine.Reset();
		// The statics are reset so that no core or other static left from the last run survives.
		ResetStatics(typeof(BelviriaGameMgr).Assembly);
		Environment.SetEnvironmentVariable(BelviriaStart.DATA_PATH_SETTING, DataPath);
		Environment.SetEnvironmentVariable(BelviriaStart.SEED_SETTING, seed.ToString());
		Environment.SetEnvironmentVariable(BelviriaStart.SERVER_URL_SETTING, TestServer.Url);
		BelviriaStart.Boot();
		Until(() => Engine.CurrentScene == BelviriaScenes.MAIN_MENU && MainMenu.core != null, 10);
		Do("wait 2");
	}
	
	static Dictionary<FieldInfo, object> initialStatics;
	
	// the static fields of every type back to what a new process has: their values before the first start
	static void ResetStatics(Assembly assembly)
	{
		// The snapshot is taken once, before the first start, so every run goes back to the values
		// the types had at load.
		if(initialStatics == null)
		{
			initialStatics = new Dictionary<FieldInfo, object>();
			foreach(Type type in assembly.GetTypes())
				if(!type.IsGenericTypeDefinition)
					foreach(FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if(!field.IsLiteral && !field.IsInitOnly)
							initialStatics[field] = field.GetValue(null);
		}
		foreach(KeyValuePair<FieldInfo, object> pair in initialStatics)
			pair.Key.SetValue(null, Fresh(pair.Value));
	}
	
	// collections are copied, so that no run sees another's contents
	static object Fresh(object value)
	{
		if(value is Array)
			return ((Array)value).Clone();
		// Generic collections are rebuilt through their copy constructor, so a run never changes
		// the snapshot. The copies are shallow, and objects inside them are shared.
		if(value is ICollection && value.GetType().IsGenericType)
			return Activator.CreateInstance(value.GetType(), value);
		return value;
	}
	
	public string Do(string command)
	{
		return Player.Execute(command);
	}
	
	public string Look()
	{
		return Do("look");
	}
	
	// runs frames until the condition holds
	public void Until(Func<bool> condition, float seconds = 5)
	{
		// The loop runs 30 frames per second of the limit: 5 seconds is 150 frames.
		for(int frame = 0; frame < seconds * 30 && !condition(); frame++)
			Engine.Frame();
		// The condition is checked again, so a timeout fails the test instead of passing.
		Assert.True(condition(), "timed out");
	}
	
	public BelviriaSavePlayer PlayerData
	{
		get { return BelviriaUserData.GetSelectedPlayerData(); }
	}
	
	public static BelviriaDialog TopDialog
	{
		get { return BelviriaDialogController.core.GetCurrentActiveDialog(); }
	}
	
	// quits and starts the game again on the same save
	public TestGame Restart()
	{
		Do("quit");
		return new TestGame(DataPath);
	}
}

// the online level server stand-in, in this process on a free loopback port
public static class TestServer
{
	public static GameServer.LevelServer Server;
	
	public static string Url
	{
		get { return Server.Url; }
	}
	
	public static void Fresh()
	{
		// The old server is stopped so that its port and its levels are released.
		if(Server != null)
			Server.Stop();
		Server = new GameServer.LevelServer(1);
		// Port 0 lets the system choose a free port.
		Server.Start(0);
	}
}
