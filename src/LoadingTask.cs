/*
 * Defines loading steps that report progress from 0 to 100 and signal completion once.
 * LoadingTaskSimple wraps a delegate, LoadingTaskList runs weighted child tasks one after another
 * and scales their progress into one overall figure, and WaitLoadingTask only advances over time
 * through a coroutine. Callers call prepare before start.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public delegate void TaskDelegate(CallbackPercents percents, CallbackVoid callback);

public delegate void TaskSimpleDelegate(CallbackVoid callback);

// prepare runs once before start; start reports 0..100 and calls callback once at the end
public interface LoadingTask {
    void prepare();
    void start(CallbackPercents percents, CallbackVoid callback);
}

// Loading task must take it's time to complete and call percents callback
public class LoadingTaskSimple : LoadingTask {
    TaskDelegate _main_fn = null;
    CallbackVoid _start_fn = null;

    /// <summary>
    /// main_fn does the work and start_fn, when given, runs in prepare.
    /// </summary>
    public LoadingTaskSimple(TaskDelegate main_fn, CallbackVoid start_fn = null) {
        _main_fn = main_fn;
        _start_fn = start_fn;
    }

    public void prepare() {
        if (_start_fn != null) {
            _start_fn();
        }
    }

    public void start(CallbackPercents percents, CallbackVoid callback) {
        if (_main_fn != null) {
            // The completion callback is wrapped so 100 is always reported just before callback
            // runs; with no main_fn both happen at once.
            _main_fn(percents, () => {
                percents(100);
                callback();
            });
        } else {
            percents(100);
            callback();
        }
    }
    
    /// <summary>
    /// Adapts a task that only signals completion; 100 is reported twice, once by this wrapper and
    /// once by the one in start.
    /// </summary>
    static public LoadingTaskSimple create(TaskSimpleDelegate simple) {
        return new LoadingTaskSimple((percents, callback) => {
            simple(() => {
                percents(100);
                callback();
            });
        }, null);
    }
}

public class LoadingTaskList : LoadingTask {
    class Holder {
        public LoadingTask task;
        public float multiplier;
        public int percents;
   }

    /// <summary>
    /// Tasks are removed from the front as they run, so a list runs through its tasks once; prepare
    /// must come before start because it walks the same list.
    /// </summary>
    List<Holder> _pending_tasks = new List<Holder>();
    int _finished_percents = 0;
    
    CallbackPercents percents;
    CallbackVoid callback;

    public LoadingTaskList() {
    }

    public void addTask(LoadingTask task, int percents) {
        var holder = new Holder();
        holder.task = task;
        // The weight is kept as a fraction for scaling progress and as whole percents for the
        // running total.
        holder.multiplier = (float)percents / 100.0f; 
        holder.percents = percents;
        _pending_tasks.Add(holder);
    }

    public void prepare() {
        foreach (var holder in _pending_tasks) {
            holder.task.prepare();
        }
    }
    
    private void processNextTask() {
        // After the last task 100 is reported, even if the weights do not add up to 100.
        if (_pending_tasks.Count == 0) {
            percents(100);
            callback();
        } else {
            var holder = _pending_tasks[0];
            _pending_tasks.RemoveAt(0);
            processOneTask(holder);
        }
    }
    
    private delegate void HolderDelegate(Holder task);
    
    private void onTaskPercents(Holder task, int task_percents) {
        if (task != null && percents != null) {
            // Example: 30 percents finished and a task weighted 40 reporting 50 gives 30 +
            // round(50 × 0.4) = 50.
            percents(_finished_percents + (int)Math.Round(task_percents * task.multiplier, 0));
        }
    }
    
    private void onTaskFinished(Holder task) {
        // The task's full weight is added regardless of what it last reported.
        _finished_percents += task.percents;
        percents(_finished_percents);
        processNextTask();
    }

    private void processOneTask(Holder task) {
        task.task.start((task_percents) => {
            onTaskPercents(task, task_percents);
        }, () => {
            onTaskFinished(task);
        });
    }

    /// <summary>
    /// Stores both callbacks, which the chained task handlers use, and begins with the first task.
    /// </summary>
    public void start(CallbackPercents percents, CallbackVoid callback) {
        this.percents = percents;
        this.callback = callback;
        processNextTask();
    }
}

public class WaitLoadingTask : LoadingTask {
    float _wait = 0.1f;
    CallbackPercents _percents;
    CallbackVoid _callback;

    public WaitLoadingTask(float seconds_per_percent) {
        _wait = seconds_per_percent;
    }

    public void prepare() {
    }

    IEnumerator runTask() {
        // Reports 1, 6, …, 96 in 20 steps with the set wait after each, so 0.1 takes about 2
        // seconds; it does not report 100 itself.
        for (int i = 1; i <= 100; i += 5) {
            _percents(i);
            yield return new WaitForSeconds(_wait);
        }       
        _callback();
    }

    public void start(CallbackPercents percents, CallbackVoid callback) {
        _percents = percents;
        _callback = callback;
        EachSecond.startCoroutine(runTask());
    }
}
