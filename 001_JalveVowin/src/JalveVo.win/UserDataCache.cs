/*
 * In-memory store of UserData keyed by user id. Lookups return null for unknown ids, and each
 * update is logged before the entry is replaced.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace JalveVo.win
{
    public class UserDataCache
    {
        /// <summary>
        /// A plain Dictionary with no locking, so callers on several threads must synchronize. A
        /// null userId makes the dictionary throw ArgumentNullException.
        /// </summary>
        private readonly Dictionary<string, UserData> _cache = new Dictionary<string, UserData>();

        /// <summary>
        /// 根据用户 ID 获取用户数据
        /// </summary>
        /// <param name="userId">用户 ID</param>
        /// <returns>用户数据对象，如果未找到则返回 null</returns>
        public UserData GetUserData(string userId)
        {
            if (_cache.TryGetValue(userId, out var userData))
            {
                return userData;
            }
            return null; // 返回 null 表示未找到相应的 ID
        }

        /// <summary>
        /// 更新用户数据
        /// </summary>
        /// <param name="userId">用户 ID</param>
        /// <param name="newData">新的用户数据</param>
        public void UpdateUserData(string userId, UserData newData)
        {
            // The indexer assignment after the log adds a new id or overwrites an existing one, so
            // the latest data always wins.
            UpdateDatabaseWithUserData(userId, newData);

            // 更新缓存
            _cache[userId] = newData;
        }

        private void UpdateDatabaseWithUserData(string userId, UserData newData)
        {
            FPLogger.WriteToConsole($"User data for user {userId} updated.", ConsoleColor.White);
        }
    }

    public class UserData
    {
        public string Country { get; set; }
        public string Level { get; set; }
        public string Name { get; set; }
    }
}
