using System;
using System.Linq.Expressions;
using UnityEngine;

public class Localize : MonoBehaviour
{
	public static Localize Instance;

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
	}

	/// <summary>
	/// The text of key. English is the one language: its texts are the fields of Messages.
	/// </summary>
	public string GetTextValue(string key)
	{
		return (string)typeof(Messages).GetField(key).GetValue(null);
	}

	/// <summary>
	/// The name of the member that the expression reads, as in () => Messages.game_modes.
	/// </summary>
	public static string GetMemberName<T>(Expression<Func<T>> member)
	{
		return ((MemberExpression)member.Body).Member.Name;
	}
}
