using System;
using System.IO.Ports;
using System.Threading;
using System.Collections.Generic;


/**
 * This class manages the threads
 * and provides synchronization and tools.
 **/
namespace Selnovia
{
	public class Utilities
	{
		private bool _finished;
		private bool _paused;
		private List<Thread> _threads = new List<Thread>();
		/// <summary>
		/// Utilities constructor.
		/// </summary>
		public Utilities() {
			_finished = false;
			_paused = false;
		}
		/// <summary>
		/// Stops all threads of this shared object.
		/// </summary>
		public void shutdownNow() {
			this._finished = true;
			// Paused is also set so that loops checking processingEnabled stop working before they
			// notice that finished is set.
			this._paused = true;
			// The mask keeps the tick count non-negative after it wraps. All threads share a
			// single 1000 ms deadline, not 1000 ms each.
			int shutdownEnd = (System.Environment.TickCount & Int32.MaxValue) + 1000;
			int timeLeft;
			_threads.ForEach(delegate(Thread t)
			   {
				timeLeft = shutdownEnd - (System.Environment.TickCount & Int32.MaxValue);
				if (timeLeft < 0) {
					// Once the deadline has passed, Join(0) only checks whether the thread has
					// already finished, and it is aborted if not.
					timeLeft = 0;
				}
				if (!t.Join(timeLeft)) {
					t.Abort();
				}
			});
			// The list is cleared, so threads added later start with a fresh set; a stopped
			// Utilities can be reused through addThread.
			_threads.Clear();
		}
		/// <summary>
		/// Discovers if the threads of this shared object are still running.
		/// </summary>
		public bool keepGoing() {
			return !_finished;
		}
		/// <summary>
		/// Computes how long to sleep, never less than 5 milliseconds.
		/// Advice: use this method to determine how much to sleep.
		/// </summary>
		/// <param name='maxSleep'>
		/// Maximum sleep time.
		/// </param>
		/// <param name='elapsedTime'>
		/// Time gone since last call.
		/// </param>
		public int sleepTime(int maxSleep, int elapsedTime) {
			// if elapsed time is greater than the maxsleep or less than 5
			// we just return a mandatory 5 milliseconds of sleeping every single time
			if (elapsedTime>maxSleep || maxSleep-elapsedTime<5) {
				return 5;
			}
			// if process is ahead of time we just return the max sleep
			else if (elapsedTime<0) {
				// A negative elapsed time can only reach this branch when maxSleep - elapsedTime
				// is at least 5.
				return maxSleep;
			}
				
			// For example, maxSleep 20 with elapsed 8 returns 12.
			return maxSleep-elapsedTime;
		}
		/// <summary>
		/// Adds the newly created thread to the list of threads.
		/// </summary>
		/// <param name='threadStart'>
		/// The thread to add. Use the ThreadStart delegate.
		/// </param>
		public void addThread(ThreadStart threadStart) {
			Thread t = new Thread(threadStart);
			_threads.Add(t);
		}
		/// <summary>
		/// Starts all the threads of this shared class.
		/// </summary>
		public void startAllThreads() {
			// Calling this twice throws ThreadStateException, because a Thread can only be started
			// once.
			_threads.ForEach(t => t.Start());
		}
		/// <summary>
		/// Pause
		/// </summary>
		public void pause() {
			_paused = true;
		}
		/// <summary>
		/// Resume
		/// </summary>
		public void resume() {
			_paused = false;
		}
		/// <summary>
		/// Processings the _paused.
		/// </summary>
		/// <returns>
		/// Returns true if the robot is processing.
		/// </returns>
		public bool processingEnabled() {
			return !_paused;
		}
		
	}
}
