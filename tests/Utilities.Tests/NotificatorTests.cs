/*
 * Checks Notificator's static message event. Each Fire method raises one message with the task ID,
 * type, text and progress. A handler's cancel answer stops a running message, as an exception or
 * through an out flag, but leaves a final state alone. A task's main message also survives as a
 * code.
 */
using System;
using System.Collections.Generic;
using Utilities;
using Xunit;

namespace Utilities.Tests
{
    // Notificator.MsgEvent is static: every test here filters by its own task ID.
    [Collection("Notificator")]
    public class NotificatorTests
    {
        [Fact]
        public void TaskMessagesReachTheListenerWithTheirIdTypeTextAndProgress()
        {
            var seen = new List<Tuple<string, Notificator.MessageType, string, int>>();
            // The handler's cancel parameter is out, so it must be assigned on every call; false
            // here never stops the task.
            Notificator.MsgEventHandler handler = (Notificator.Message msg, out bool cancel) =>
            {
                cancel = false;
                if (msg.ID == "task-1")
                    seen.Add(Tuple.Create(msg.ID, msg.Type, msg.MsgString, msg.Progress));
            };
            Notificator.MsgEvent += handler;
            try
            {
                var n = new Notificator("task-1");
                n.FirePending("queued");
                n.FireRunning("writing", "writing sheet", 40);
                n.FireWarning("partly");
                n.FireSuccess("done");
                n.FireError("failed");
            }
            finally { Notificator.MsgEvent -= handler; }

            Assert.Equal(new[] { Notificator.MessageType.PENDING, Notificator.MessageType.RUNNING,
                Notificator.MessageType.WARNING, Notificator.MessageType.SUCCESS, Notificator.MessageType.ERROR },
                seen.ConvertAll(s => s.Item2).ToArray());
            // Index 1 is the running message: its first string, not the second, arrives as
            // MsgString, and 40 as Progress.
            Assert.Equal("writing", seen[1].Item3);
            Assert.Equal(40, seen[1].Item4);
            Assert.Equal("failed", seen[4].Item3);
        }

        [Fact]
        public void CancelAnswerStopsRunningTaskButNotFinalStates()
        {
            Notificator.MsgEventHandler handler = (Notificator.Message msg, out bool cancel) =>
            {
                // Answers cancel to every message of this task, whatever its type.
                cancel = msg.ID == "task-2";
            };
            Notificator.MsgEvent += handler;
            try
            {
                var n = new Notificator("task-2");
                // Without an out parameter, a cancel answer to a running message is raised as
                // CancelException.
                Assert.Throws<CancelException>(() => n.FireRunning("step", "step", 10));
                bool cancelled;
                // The out overload reports the same answer in cancelled instead of throwing.
                n.FireRunning("step", "step", 20, out cancelled);
                Assert.True(cancelled);
                // Cancel is still answered here, yet nothing is thrown and SUCCESS becomes the
                // last type.
                n.FireSuccess("final states ignore cancel");
                Assert.Equal(Notificator.MessageType.SUCCESS, n.LastMessageType);
            }
            finally { Notificator.MsgEvent -= handler; }
        }

        [Fact]
        public void MainMessageCodeRoundTrips()
        {
            var n = new Notificator("task-3");
            n.FireError("broken");
            var copy = new Notificator();
            // A Notificator built without an ID takes both the ID and the last message type from
            // the code.
            copy.InitMainMessageByCode(n.GetMainMessageCode());
            Assert.Equal("task-3", copy.ID);
            Assert.Equal(Notificator.MessageType.ERROR, copy.LastMessageType);
        }
    }
}
