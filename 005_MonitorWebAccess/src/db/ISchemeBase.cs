using System.Collections.Generic;
using System.Data.SqlClient;

namespace MonitorWebAccess.db
{
public interface IScheme
{
	string TableName { get; }//Имя таблицы схем
	IDictionary<string, FieldInfo> Fields { get; }//Информация о полях таблицы
	//Создание объекта-ключа с незаполненными полями (всеми, если других не задано, см. реализации )
	IPrimaryKey CreatePrimaryKey();
}

/// <summary>
/// Key columns are addressed by index or by field name; ToSqlFilter turns the values into a WHERE
/// filter for a command.
/// </summary>
public interface IPrimaryKey
{
	void LoadFromReader(SqlDataReader i_SqlReader);
	int ColumnCount { get; }
	FieldInfo GetInfo(int i_Index);
	object GetValue(int i_Index);
	void SetValue(int i_Index, object i_Value);
	void SetValue(string i_Name, object i_Value);
	ISqlFilter ToSqlFilter();
}

public interface ISqlFilter
{ void AppendToSqlCommand(SqlCommand i_SqlCommand); }
}
