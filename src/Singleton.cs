using System;

/// <summary>
/// Holds the one instance of T, made through T's private parameterless constructor on first use.
/// </summary>
public static class Singleton<T> where T : class
{
	private static T instance;

	public static T GetInstance
	{
		get
		{
			if (instance == null)
				instance = (T)Activator.CreateInstance(typeof(T), true);
			return instance;
		}
	}
}
