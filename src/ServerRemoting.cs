/*
 * A remoted object that acts as a two-slot mailbox: each side writes into its slot and the other
 * side reads from it. Reading resets the slot to the !EMPTY! marker, so each message is returned
 * once, and a new Set overwrites a message that has not been read.
 */
using System;

namespace Ralvanex.NextScreen
{
    /// <summary>
    /// リモーティング用のクラス
    /// </summary>
    public class ServerRemoting : MarshalByRefObject
    {
        private string clientMessage;
        private string serverMessage;

        /// <summary>
        /// NextScreen.ServerRemoting クラスの新しいインスタンスを初期化する
        /// </summary>
        public ServerRemoting()
        {
            // !EMPTY! is the no-message marker, returned by both Get methods when nothing new has
            // been set.
            clientMessage = "!EMPTY!";
            serverMessage = "!EMPTY!";
        }

        /// <summary>
        /// クライアントメッセージを取得する
        /// </summary>
        public string GetClientMessage()
        {
            return System.Threading.Interlocked.Exchange(ref clientMessage, "!EMPTY!");
        }

        /// <summary>
        /// クライアントメッセージを設定する
        /// </summary>
        public bool SetClientMessage(string message)
        {
            clientMessage = message;
            return true;
        }

        /// <summary>
        /// サーバーメッセージを取得する
        /// </summary>
        public string GetServerMessage()
        {
            return System.Threading.Interlocked.Exchange(ref serverMessage, "!EMPTY!");
        }

        /// <summary>
        /// サーバーメッセージを設定する
        /// </summary>
        public bool SetServerMessage(string message)
        {
            serverMessage = message;
            return true;
        }
    }
}
