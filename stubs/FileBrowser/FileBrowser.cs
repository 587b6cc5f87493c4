// Stand-in for Crosstales FileBrowser's native file dialogs: each dialog answers with the next path
// queued through QueueAnswer (by the player's `file` command or a test), oldest first. A queued
// null, or an empty queue, is a cancelled dialog, which returns "" as the real dialog does.
using System.Collections.Generic;

namespace Crosstales.FB
{
    public static class FileBrowser
    {
        private static readonly Queue<string> answers = new Queue<string>();

        /// <summary>
        /// Queues what the next dialog returns; null cancels it.
        /// </summary>
        public static void QueueAnswer(string pathOrNull)
        {
            lock (answers)
            {
                answers.Enqueue(pathOrNull);
            }
        }

        public static string OpenSingleFile(string title, string directory, params ExtensionFilter[] extensions)
        {
            return NextAnswer();
        }

        public static string SaveFile(string title, string directory, string defaultName, params ExtensionFilter[] extensions)
        {
            return NextAnswer();
        }

        private static string NextAnswer()
        {
            lock (answers)
            {
                if (answers.Count == 0)
                {
                    return string.Empty;
                }

                return answers.Dequeue() ?? string.Empty;
            }
        }
    }
}
