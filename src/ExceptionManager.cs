using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Class: ExceptionHandler.
/// Purpose: Handles logged messages and exceptions to store them for future analysis.
/// </summary>
public class ExceptionManager : MonoBehaviour 
{
	/// <summary>
	/// Member: instance
	/// Purpose: Singleton instance of the ExceptionHandler.
	/// </summary>
	static private ExceptionManager instance;
	/// <summary>
	/// Member: m_Writer
	/// Purpose: StreamWriter for the file where the logged messages will be stored.
	/// </summary>
	private StreamWriter m_Writer;

	// Constants
	/// <summary>
	/// Contant: EXCEPTIONS_FILENAME
	/// Purpose: Name of file where logged messages will go.
	/// </summary>
	private const string EXCEPTIONS_FILENAME = "DL_Errors.log";

	/// <summary>
	/// Function: Awake
	/// Purpose: Initializes the ExceptionHandler.
	/// </summary>
	void Awake () 
	{
		// Keeps one logger across scenes; a duplicate destroys itself before subscribing or
		// opening the file.
		if (instance != null && instance != this)
		{
			// Destroy game object if instance already exists.
			Destroy(gameObject);
			return;
		}
		instance = this;

		// Set this object to not delete on scene reload
		DontDestroyOnLoad(gameObject);

		// Subscribe to the log events
		Application.logMessageReceived += HandleException;

		// Open the log file for storing logged messages
		m_Writer = new StreamWriter(Path.Combine (SaveService.persistentDataPath, EXCEPTIONS_FILENAME), 
			true /* Append */);
		// Set the writer to flush the text after every write
		m_Writer.AutoFlush = true;
	}

	/// <summary>
	/// Function: HandleException
	/// Purpose: Will be invoked by the Unity event for logging exceptions and other messages.
	/// </summary>
	private void HandleException(string condition, string stackTrace, LogType type)
	{
		// Only errors and exceptions are stored; warnings and plain logs are ignored.
		if ((type == LogType.Exception) || (type == LogType.Error))
		{
			m_Writer.WriteLine("{0:yyyyMMddHHmmss} - {1}: {2}\n{3}", 
				DateTime.Now,
				type,
				condition,
				stackTrace);
		}
	}

	/// <summary>
	/// Function: OnDestroy
	/// Purpose: Closes the file with the logged messages and performs other open, data clean up tasks.
	/// </summary>
	void OnDestroy()
	{
		// A null writer marks a destroyed duplicate, which never subscribed, so nothing needs
		// removing or closing.
		if (m_Writer != null)
		{
			Application.logMessageReceived -= HandleException;
			m_Writer.Close();
			Debug.Log("Exception Handler file was closed");
		}
	}
}
