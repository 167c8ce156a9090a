/*
 * Base record that gets change notification from MvvmHelpers' ObservableObject and gives each new
 * instance a fresh GUID string as Id, leaving the timestamps and AzureVersion unset.
 */
using MvvmHelpers;
using System;

namespace JALRANO.Core
{
    /// <summary>
    /// 基础表
    /// </summary>
    public class BaseDataObject : ObservableObject
    {
        public BaseDataObject()
        {
            Id = Guid.NewGuid().ToString();
        }

        public string Id { get; set; }
        public DateTimeOffset CreatedAt { get; set; }
        public DateTimeOffset UpdatedAt { get; set; }
        public string AzureVersion { get; set; }
    }
}
