/*
 * Wraps a SqlTransaction and raises OnClose after a successful Commit or Rollback; Connection uses
 * this event to pop the transaction from its stack. The implicit conversion lets it be used
 * wherever a SqlTransaction is expected.
 */
using System;
using System.Data.SqlClient;

namespace MonitorWebAccess.db
{
	public class Transaction
	{
		public delegate void CloseHandler(Object i_Sender, EventArgs i_Args);
		public event CloseHandler OnClose;

		protected void raiseOnClose()
		{
			if (OnClose != null)
			{
				// Exceptions thrown by handlers are swallowed, so Commit and Rollback do not fail
				// after the database work has succeeded.
				try
				{
					OnClose(this, null);
				}
				catch {}
			}
		}

		protected SqlTransaction	m_SqlTransaction;

		public Transaction(SqlTransaction i_SqlTransaction)
		{
			m_SqlTransaction = i_SqlTransaction;
		}

		public static implicit operator SqlTransaction(Transaction i_Self)
		{
			return i_Self.m_SqlTransaction;
		}

		public void Commit()
		{
			// If Commit throws, OnClose is not raised and the transaction stays on the
			// Connection's stack.
			m_SqlTransaction.Commit();
			raiseOnClose();
		}

		public void Rollback()
		{
			m_SqlTransaction.Rollback();
			raiseOnClose();
		}
	}
}
