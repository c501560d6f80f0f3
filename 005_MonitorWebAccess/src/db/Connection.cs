/*
 * Wraps one SqlConnection with counted opening and a stack of open transactions. Opens and Closes
 * may nest: only the first Open opens the SqlConnection, and only the matching last Close closes
 * and disposes it. BeginTransaction pushes a Transaction, CreateCommand attaches the newest one to
 * each new command, and the Transaction's OnClose event pops it.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace MonitorWebAccess.db
{
	public class Connection
	{
		protected SqlConnection			m_Connection;
		private string					m_ConnectionString;
		protected int					m_OpenCounter = 0;
		protected Stack<Transaction>	m_TransactionStack = new Stack<Transaction>();

		internal Connection(string i_ConnectionString )
		{
			m_ConnectionString = i_ConnectionString;
			m_Connection = new SqlConnection(i_ConnectionString);
		}

		public void Open()
		{
			// Example: Open, Open leaves the count at 2 with one real open; a Close then brings it
			// to 1 and the connection stays open.
			if (m_OpenCounter > 0)
			{
				++m_OpenCounter;
				return;
			}
			if (m_Connection == null)
			{
				m_Connection = new SqlConnection(m_ConnectionString);
			}
			m_Connection.Open();
			++m_OpenCounter;
		}

		public void Close()
		{
			// A Close with nothing open changes no count and only drops the reference.
			if ((m_Connection == null) || (m_OpenCounter <= 0))
			{
				m_Connection = null;
				return;
			}

			if (--m_OpenCounter == 0)
			{
				m_Connection.Close();
				m_Connection.Dispose();
				// After this, a later Open creates a new connection from the stored connection
				// string.
				m_Connection = null;
			}
		}

		public SqlCommand CreateCommand()
		{
			// Commands come from the current SqlConnection, so Open should run first.
			SqlCommand result = m_Connection.CreateCommand();

			if (m_TransactionStack.Count > 0)
			{
				result.Transaction = (SqlTransaction)m_TransactionStack.Peek();
			}
			return result;
		}

		public Transaction BeginTransaction()
		{
			Transaction result = new Transaction(m_Connection.BeginTransaction());
			m_TransactionStack.Push(result);
			result.OnClose += new Transaction.CloseHandler(transaction_OnClose);
			return result;
		}

		/// <summary>
		/// Pop removes the top entry whichever transaction closed, so transactions must end in the
		/// reverse order they began.
		/// </summary>
		protected void transaction_OnClose(Object i_Sender, EventArgs i_Args)
		{
			Transaction closedTransaction = (Transaction)i_Sender;
			closedTransaction.OnClose -= transaction_OnClose;
			m_TransactionStack.Pop();
		}

	}

}
