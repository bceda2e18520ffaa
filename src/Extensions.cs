using System;

public static class Extensions
{
	public static void Fire(this Action _action)
	{
		if (_action != null)
		{
			_action();
		}
	}

	public static void Fire<T>(this Action<T> _action, T _arg)
	{
		if (_action != null)
		{
			_action(_arg);
		}
	}

	public static void Fire<T1, T2>(this Action<T1, T2> _action, T1 _arg1, T2 _arg2)
	{
		if (_action != null)
		{
			_action(_arg1, _arg2);
		}
	}

	// Called on a worker thread: the call is made on the main thread, where the scene's objects live.
	public static void FireThread<T>(this Action<T> _action, T _arg)
	{
		MainThreadDispatcher.Enqueue(() => _action.Fire(_arg));
	}

	public static void FireThread<T1, T2>(this Action<T1, T2> _action, T1 _arg1, T2 _arg2)
	{
		MainThreadDispatcher.Enqueue(() => _action.Fire(_arg1, _arg2));
	}

	public static int? TryIntParse(this string _text)
	{
		int value;
		if (int.TryParse(_text, out value))
		{
			return value;
		}
		return null;
	}
}
