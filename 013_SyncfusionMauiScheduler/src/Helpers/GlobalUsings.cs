// The reflection accessors live in their own namespace; the scheduler's files use them without a using.
global using Syncfusion.Maui.ScheduleAppointment;
