/*
 * Describes one table for DbDataUpdate.Update(DataSet, list), matched to it by list position: the
 * object type that commands are generated from, its key names and the fields to ignore.
 */
using System;
using System.Data.Common;

namespace PelsaTec.DB
{
    public class DbDataUpdateORM
    {
        public DbDataUpdateORM(Type type, String[] pks, String[] ignoreFields)
        {
            this.PKs=pks;
            this.IgnoreFields=ignoreFields;
            this.ObjectType=type;
        }
        public Type ObjectType
        {
            get;
            set;
        }
        public String[] PKs
        {
            get;
            set;
        }
        public String[] IgnoreFields
        {
            get;
            set;
        }
    }
}
