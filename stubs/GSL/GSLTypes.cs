// Stand-in for the managed types of the GSL SDK (native iOS login/storage/rewards library) that the
// project's GSL wrappers use: GSLUtility, DateExtension, GSLLocalizationCallback and the rewards data classes.
using System;
using System.Collections.Generic;
using System.Globalization;

public static class GSLUtility
{
	public static bool isValidString(string value)
	{
		return !string.IsNullOrEmpty(value);
	}

	// The SDK shows a native alert and calls methodName on gameObjectName with the answer; here it is only logged.
	public static void showForcedUpdateAlert(string gameObjectName, string methodName)
	{
		UnityEngine.Debug.Log("[GSL] forced update alert (answer to " + gameObjectName + "." + methodName + ")");
	}

	public static void showPromptUserForManualRestart(string gameObjectName, string methodName, string title, string message)
	{
		UnityEngine.Debug.Log("[GSL] restart prompt: " + title + ": " + message + " (answer to " + gameObjectName + "." + methodName + ")");
	}
}

public static class DateExtension
{
	// an ISO-8601 date such as 2014-01-01T14:50-07:00, as UTC
	public static DateTime ParseISO8601Date(string date)
	{
		return DateTimeOffset.Parse(date, CultureInfo.InvariantCulture).UtcDateTime;
	}
}

public interface GSLLocalizationCallback
{
	void OnLanguageUpdated(string languageCode, bool loadingSuccessful);
}

public class Question
{
	public int ID;
	public int index;
	public int attempts;
	public bool rewarded;
	public int UserAnswer;
	public bool Success;
	public string Status;
	public bool answered;

	public Question()
	{
	}

	public Question(bool answered, bool rewarded, int id, int index, int attempts, int userAnswer, bool success)
	{
		this.answered = answered;
		this.rewarded = rewarded;
		ID = id;
		this.index = index;
		this.attempts = attempts;
		UserAnswer = userAnswer;
		Success = success;
	}
}

public class RewardsResult
{
	public int optId;
	public string errorStr;
	public List<Question> questions = new List<Question>();
}

public class Book
{
	public string BookId;
	public string Title;
	public int Progress;
	public DateTime TimeStamps;
	public List<Question> questions = new List<Question>();
}

public class BooksResult
{
	public List<Book> books = new List<Book>();
}
