/*
 * Tests that a LoadingTaskList runs its weighted tasks one after another, maps each task's percent
 * onto its share of the whole, and calls back once, at 100.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Game.Tests {
	public class LoadingTaskTests {
		[Fact]
		public void ListReportsRisingPercentsAndCallsBackOnceAt100() {
			LoadingTaskList list = new LoadingTaskList();
			CallbackVoid finishFirst = null;
			list.addTask(new LoadingTaskSimple((percents, done) => { percents(50); finishFirst = done; }), 40);
			list.addTask(LoadingTaskSimple.create(done => done()), 60);
			List<int> seen = new List<int>();
			List<int> atCallback = new List<int>();

			list.prepare();
			list.start(p => seen.Add(p), () => atCallback.Add(seen.Last()));
			// The first task, weighted 40, reports 50%, which is 20 overall; the second has not
			// run yet.
			Assert.Equal(new List<int> { 20 }, seen);
			Assert.Empty(atCallback);
			finishFirst();

			Assert.Equal(seen.OrderBy(p => p), seen);
			Assert.Contains(40, seen);
			Assert.Equal(new List<int> { 100 }, atCallback);
		}
	}
}
