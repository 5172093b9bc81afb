// Plays Android's launcher: creates MainActivity and starts it, then waits for the user to close
// the app (a line on standard input), writes the page shown once more, and ends.
using System;
using AlexaSkills.Droid;

var activity = new MainActivity();
activity.PerformCreate(null);
Console.ReadLine();
activity.WriteCurrentPage();
