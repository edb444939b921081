/*
 * Runs a list of mini-route steps in order. Each step gets the scene, the shared params and a
 * continuation that starts the next step. The final callback runs after the last step, or at once
 * when the list is empty.
 */
using System.Collections.Generic;

public class MiniRouteRunner {
    public static void startMiniRoute(GameScene scene, MiniRouteParams args, List<MiniRoute> list, CallbackVoid callback)
    {
        // The queue is a copy, so the caller's list is left as it was.
        Queue<MiniRoute> queue = new Queue<MiniRoute>(list);
        
        CallbackVoid nextTask = null;
        
        nextTask = () => {
            if (queue.Count > 0) {
                MiniRoute task = queue.Dequeue();
                
                // One flag per step: if a step calls its continuation twice, the chain still
                // advances only once.
                bool next_called = false;
                
                task(scene, args, delegate {
                    if (!next_called) {
                        next_called = true;
                        nextTask();
                    }
                });
            } else {
                // A null final callback is allowed.
                if (callback != null)
                {
                    callback();
                }
            }
        };
        
        nextTask();
    }
}
