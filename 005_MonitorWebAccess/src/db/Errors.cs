/*
 * Two exception types with no members, told apart only by their type.
 */
using System;

namespace MonitorWebAccess.db
{
	internal class InvalidSchemeException : Exception
	{

	}

	internal class ObjectNotFoundException : Exception
	{

	}
}
