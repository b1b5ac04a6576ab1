/*
 * Holds one calendar entry: an identifier, start and end times, a subject and a fill brush.
 */
using System;
using Microsoft.Maui.Controls;

namespace MobileApp.Ui.Containers;

public class CalendarEvent
{
	public object Id { get; set; }
	public DateTime StartTime { get; set;}
	public DateTime EndTime { get; set;}
	public string Subject { get; set; }
	public Brush Color { get; set; }
}
