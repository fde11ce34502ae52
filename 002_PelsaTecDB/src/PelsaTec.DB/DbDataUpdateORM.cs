using System;
using System.Data.Common;

using System.Runtime.CompilerServices;


namespace PelsaTec.DB
{
    public class DbDataUpdateORM
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DbDataUpdateORM(Type type, String[] pks, String[] ignoreFields)
        {
            this.PKs=pks;
            this.IgnoreFields=ignoreFields;
            this.ObjectType=type;
        }
        public Type ObjectType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
        public String[] PKs
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
        public String[] IgnoreFields
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
    }
}
