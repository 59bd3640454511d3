/*
 * Holds a timestamp, a string and an integer, each reached only through its own internal get and
 * set methods; as a struct it is copied on assignment.
 */
using System;

internal struct StampedValue
{
	private DateTime deviceTime;

	private string reportLocation;

	private int reportID;

	internal DateTime GetTimestamp()
	{
		return deviceTime;
	}

	internal void SetTimestamp(DateTime value)
	{
		deviceTime = value;
	}

	internal string GetText()
	{
		return reportLocation;
	}

	internal void SetText(string value)
	{
		reportLocation = value;
	}

	internal int GetCount()
	{
		return reportID;
	}

	internal void SetCount(int value)
	{
		reportID = value;
	}
}
