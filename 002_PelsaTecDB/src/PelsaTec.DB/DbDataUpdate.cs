/*
 * Writes DataTables, DataSets, single objects and object lists to the database using update,
 * insert and delete commands that DbCommandGenerator builds from an object type, key names and
 * ignored fields. Batch methods run all their commands in one transaction. Without a caller
 * transaction, each batch call opens its own through beginTran and ends it with commitTran or
 * rollbackTran. With a caller transaction, they enlist in it and leave commit and rollback to the
 * caller. Single-object methods use the caller's transaction when there is one, and otherwise run
 * on a new connection with no transaction. Errors are rethrown as plain Exception whose message
 * adds a prefix to the original message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace PelsaTec.DB
{
    /// <summary>
    /// 数据库数据更新
    /// </summary>
    public class DbDataUpdate
    {
        /// <summary>
        /// Source of connections, data adapters, transactions and command execution for every
        /// method here.
        /// </summary>
        private IDatabase _db;
        /// <summary>
        /// True when this instance owns its transactions; only then do commitTran and rollbackTran
        /// act.
        /// </summary>
        private Boolean _inner;
        /// <summary>
        /// The caller's transaction, or, when this instance owns transactions, the one open during
        /// a batch call and null between calls.
        /// </summary>
        private DbTransaction _tran;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="db">数据库类</param>
        /// <param name="tran">事务</param>
        public DbDataUpdate(IDatabase db, DbTransaction tran = null)
        {
            this._db = db;
            this._tran = tran;
            // A null tran means no caller transaction exists, so this instance starts and ends its
            // own.
            this._inner = (tran == null);
        }
        /// <summary>
        /// 事务开始
        /// </summary>
        private void beginTran()
        {
            // When the transaction is the caller's, it is reused as is. An owned one is started
            // fresh on each batch call, because commitTran and rollbackTran set it back to null.
            if (this._inner || (this._tran == null))
            {
                this._tran = this._db.TransBegin();
            }
        }
        /// <summary>
        /// 提交事务
        /// </summary>
        private void commitTran()
        {
            try
            {
                // A caller's transaction is left open here so the caller can still add work to it
                // or roll it back.
                if (this._inner && (this._tran != null))
                {
                    this._tran.Commit();
                    this._tran.Dispose();
                    this._tran = null;
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }
        /// <summary>
        /// 事务回滚
        /// </summary>
        private void rollbackTran()
        {
            try
            {
                // Same ownership check as commitTran: a caller's transaction is never rolled back
                // here, so after an error the caller decides whether to roll back.
                if (this._inner && (this._tran != null))
                {
                    this._tran.Rollback();
                    this._tran.Dispose();
                    this._tran = null;
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }
        /// <summary>
        /// 更新数据表
        /// </summary>
        /// <param name="dt">数据表</param>
        /// <param name="orm">数据对象类型</param>
        /// <param name="PKs">主键</param>
        /// <param name="ignoreFields">忽略更新字段</param>
        public int Update(DataTable dt, Type orm, string[] PKs, string[] ignoreFields)
        {
            int num = 0;
            try
            {
                beginTran();
                DbCommandGenerator generator = new DbCommandGenerator(this._db);
                DbDataAdapter da = this._db.CreateDataAdapter();
                da.UpdateCommand = generator.GetUpdateCommand(orm, PKs, ignoreFields);
                da.InsertCommand = generator.GetInsertCommand(orm, ignoreFields);
                da.DeleteCommand = generator.GetDeleteCommand(orm, PKs);
                // All three commands must be bound to the transaction and to its connection,
                // because the adapter may run any of them depending on each row's RowState.
                da.UpdateCommand.Transaction = this._tran;
                da.InsertCommand.Transaction = this._tran;
                da.DeleteCommand.Transaction = this._tran;
                da.UpdateCommand.Connection = this._tran.Connection;
                da.InsertCommand.Connection = this._tran.Connection;
                da.DeleteCommand.Connection = this._tran.Connection;
                // Rows keep their Added/Modified/Deleted state after Update, so after a rollback
                // the same table can be submitted again; the caller must call AcceptChanges to
                // clear the states.
                da.AcceptChangesDuringUpdate = false;
                // Returns the number of rows affected across inserts, updates and deletes; a
                // command that affects zero rows raises DBConcurrencyException, caught below.
                num += da.Update(dt);
                da.Dispose();
                commitTran();
                return num;
            }
            catch (DBConcurrencyException exception)
            {
                rollbackTran();
                throw new Exception("乐观并发冲突错误：" + exception.Message);
            }
            catch (Exception exception)
            {
                rollbackTran();
                throw new Exception("更新表：" + dt.TableName + "时出错：" + exception.Message);
            }
        }
        /// <summary>
        /// 更新数据集
        /// </summary>
        /// <param name="ds">数据集</param>
        /// <param name="orms">数据对象集</param>
        public int Update(DataSet ds, List<DbDataUpdateORM> orms)
        {
            // Tables and mapping entries are paired by position, so both counts must match; for
            // example, 2 tables with 3 mappings throws before any transaction starts.
            if (ds.Tables.Count != orms.Count)
            {
                throw new Exception("更新失败，数据集对象和数据对象集个数不相等！");
            }
            DbCommandGenerator generator = new DbCommandGenerator(this._db);
            string tableName = "";
            int num = 0;
            try
            {
                this.beginTran();
                foreach (DataTable dt in ds.Tables)
                {
                    tableName = dt.TableName;
                    // The mapping at the table's index in ds.Tables supplies the type, keys and
                    // ignored fields for that table.
                    DbDataUpdateORM orm = orms[ds.Tables.IndexOf(dt)];
                    DbDataAdapter da = this._db.CreateDataAdapter();
                    da.UpdateCommand = generator.GetUpdateCommand(orm.ObjectType, orm.PKs, orm.IgnoreFields);
                    da.InsertCommand = generator.GetInsertCommand(orm.ObjectType, orm.IgnoreFields);
                    da.DeleteCommand = generator.GetDeleteCommand(orm.ObjectType, orm.PKs);
                    da.UpdateCommand.Transaction = this._tran;
                    da.InsertCommand.Transaction = this._tran;
                    da.DeleteCommand.Transaction = this._tran;
                    da.UpdateCommand.Connection = this._tran.Connection;
                    da.InsertCommand.Connection = this._tran.Connection;
                    da.DeleteCommand.Connection = this._tran.Connection;
                    da.AcceptChangesDuringUpdate = false;
                    // Every table runs inside the same transaction, so a failure on the second
                    // table rolls back the first table's changes too, when the transaction is
                    // owned here.
                    num += da.Update(dt);
                    da.Dispose();
                }
                this.commitTran();
                return num;
            }
            catch (DBConcurrencyException exception)
            {
                this.rollbackTran();
                throw new Exception("乐观并发错误：" + exception.Message);
            }
            catch (Exception exception)
            {
                this.rollbackTran();
                throw new Exception("更新表：" + tableName + "时出错：" + exception.Message);
            }
        }
        /// <summary>
        /// 更新单个对象
        /// </summary>
        /// <typeparam name="T">对象类</typeparam>
        /// <param name="obj">对象</param>
        /// <param name="PKs">主键</param>
        /// <param name="ignoreFields">忽略更新的字段</param>
        /// <returns>是否更新成功</returns>
        public bool UpdateObject<T>(T obj, string[] PKs, string[] ignoreFields) where T : new()
        {
            int num = 0;
            // The new connection is used only when there is no transaction, and the using block
            // disposes it on return or on exception.
            using (DbConnection connection = this._db.CreateConnection())
            {
                try
                {
                    DbCommandGenerator generator = new DbCommandGenerator(this._db);
                    DbCommand cmd = generator.GetUpdateCommand<T>(obj, PKs, ignoreFields);
                    // Commands must run on the transaction's own connection; a command given a
                    // transaction from a different connection fails.
                    cmd.Connection = this._tran == null ? connection : this._tran.Connection;
                    cmd.Transaction = this._tran;
                    int count = this._db.ExecuteCommand(cmd);
                    if (count > 0)
                    {
                        num += count;
                    }
                    // True when at least one row changed; if no row matches the key values, it
                    // returns false rather than throwing.
                    return (num > 0);
                }
                catch (Exception exception)
                {
                    throw new Exception("数据更新失败：" + exception.Message);
                }
            }
        }
        /// <summary>
        /// 更新数据对象列表
        /// </summary>
        /// <typeparam name="T">对象类型</typeparam>
        /// <param name="list">对象列表</param>
        /// <param name="PKs">主键</param>
        /// <param name="ignoreFields">忽略更新字段</param>
        /// <returns>影响的行数</returns>
        public int UpdateList<T>(List<T> list, string[] PKs, string[] ignoreFields) where T : new()
        {
            DbCommandGenerator generator = new DbCommandGenerator(this._db);
            int num = 0;
            try
            {
                // One transaction covers the whole list, so with an owned transaction an error on
                // any item undoes all earlier items.
                beginTran();
                foreach (T item in list)
                {
                    DbCommand cmd = generator.GetUpdateCommand<T>(item, PKs, ignoreFields);
                    cmd.Transaction = this._tran;
                    // Each command is generated per item because the parameter values come from
                    // that item's properties.
                    cmd.Connection = this._tran.Connection;
                    int count = this._db.ExecuteCommand(cmd);
                    if (count > 0)
                    {
                        num += count;
                    }
                }
                commitTran();
                return num;
            }
            catch (Exception exception)
            {
                rollbackTran();
                throw new Exception("数据列表增加失败->" + exception.Message);
            }
        }
        /// <summary>
        /// 添加单个对象
        /// </summary>
        /// <typeparam name="T">对象类型</typeparam>
        /// <param name="obj">对象</param>
        /// <param name="ignoreFields">忽略字段</param>
        /// <returns>是否添加成功</returns>
        public bool AddObject<T>(T obj, params string[] ignoreFields) where T : new()
        {
            int num = 0;
            using (DbConnection connection = this._db.CreateConnection())
            {
                try
                {
                    DbCommandGenerator generator = new DbCommandGenerator(this._db);
                    DbCommand cmd = generator.GetInsertCommand<T>(obj, ignoreFields);
                    cmd.Connection = this._tran == null ? connection : this._tran.Connection;
                    cmd.Transaction = this._tran;
                    int count = this._db.ExecuteCommand(cmd);
                    if (count > 0)
                    {
                        num += count;
                    }
                    return (num > 0);
                }
                catch (Exception exception)
                {
                    throw new Exception("数据增加失败：" + exception.Message);
                }
            }
        }
        /// <summary>
        /// 批量增加数据
        /// </summary>
        /// <typeparam name="T">数据类型</typeparam>
        /// <param name="list">数据列表</param>
        /// <param name="ignoreFields">忽略字段</param>
        /// <returns>影响的行数</returns>
        public int AddList<T>(List<T> list, string[] ignoreFields) where T : new()
        {
            DbCommandGenerator generator = new DbCommandGenerator(this._db);
            int num = 0;
            // Here beginTran runs before the try, so a failure while starting the transaction
            // propagates without the wrapping message and without a rollback call.
            this.beginTran();
            try
            {
                foreach (T item in list)
                {
                    DbCommand cmd = generator.GetInsertCommand<T>(item, ignoreFields);
                    cmd.Transaction = this._tran;
                    cmd.Connection = this._tran.Connection;
                    int count = this._db.ExecuteCommand(cmd);
                    if (count > 0)
                    {
                        num += count;
                    }
                }
                this.commitTran();
                return num;
            }
            catch (Exception exception)
            {
                this.rollbackTran();
                throw new Exception("数据列表增加失败->" + exception.Message);
            }
        }
        /// <summary>
        /// 删除对象
        /// </summary>
        /// <typeparam name="T">对象类</typeparam>
        /// <param name="obj">数据对象</param>
        /// <param name="PKs">主键字段</param>
        /// <returns>是否删除成功</returns>
        public bool DeleteObject<T>(T obj, string[] PKs) where T : new()
        {
            // Same connection and transaction choice as UpdateObject.
            using (DbConnection connection = this._db.CreateConnection())
            {
                try
                {
                    DbCommandGenerator generator = new DbCommandGenerator(this._db);
                    DbCommand cmd = generator.GetDeleteCommand<T>(obj, PKs);
                    cmd.Connection = this._tran == null ? connection : this._tran.Connection;
                    cmd.Transaction = this._tran;
                    int num = this._db.ExecuteCommand(cmd);
                    // Returns false when no row matched the key values.
                    return (num > 0);
                }
                catch (Exception exception)
                {
                    throw new Exception("数据删除失败：" + exception.Message);
                }
            }
        }
        /// <summary>
        /// 批量删除
        /// </summary>
        /// <typeparam name="T">数据类</typeparam>
        /// <param name="list">数据列表</param>
        /// <param name="PKs">主键</param>
        /// <returns>影响的行数</returns>
        public int DeleteList<T>(List<T> list, string[] PKs) where T : new()
        {
            DbCommandGenerator generator = new DbCommandGenerator(this._db);
            int num = 0;
            try
            {
                this.beginTran();
                foreach (T item in list)
                {
                    // Each delete command takes its key values from the current item. Counts from
                    // deletes that matched no row add nothing to the total.
                    DbCommand cmd = generator.GetDeleteCommand<T>(item, PKs);
                    cmd.Transaction = this._tran;
                    cmd.Connection = this._tran.Connection;
                    int count = this._db.ExecuteCommand(cmd);
                    if (count > 0)
                    {
                        num += count;
                    }
                }
                this.commitTran();
                return num;
            }
            catch (Exception exception)
            {
                this.rollbackTran();
                throw new Exception("数据删除失败->" + exception.Message);
            }
        }
    }
}
