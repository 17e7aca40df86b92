/*
 * Holds actions queued from any thread under a lock and runs them in one batch whenever RunQueue
 * is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace Renvarix.AppEngine.Internal 
{
	public class DispatchQueue
	{
		private List<Action> queue = new List<Action>();
		private static DispatchQueue instance;
		
		public static DispatchQueue Instance
		{
			get {
				if(instance == null) {
					instance = new DispatchQueue();
				}
				return instance;
			}
		}
		
		public void ExecuteAsync (Action fn)
		{
			lock(queue) {
				queue.Add(fn);	
			}
		}
		
		public void RunQueue()
		{
			lock(queue) {
				// Copying and clearing first lets a running action queue further actions, which
				// then wait for the next run.
				Action[] run = queue.ToArray();
				queue.Clear();
				foreach(Action fn in run) {
					fn();
				}
			}
		}
	}
}
