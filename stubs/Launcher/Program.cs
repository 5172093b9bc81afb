// Plays Android's launcher: creates MainActivity and starts it, runs the main thread's queue until
// the user closes the app (a line on standard input), writes the page shown once more, and ends.
using System;
using System.Threading.Tasks;
using Android.OS;
using AlexaSkills.Droid;

var activity = new MainActivity();
activity.PerformCreate(null);
var closing = Task.Run(() => Console.ReadLine());
while (!closing.IsCompleted)
{
	Looper.RunPending(TimeSpan.FromMilliseconds(50));
}
activity.WriteCurrentPage();
