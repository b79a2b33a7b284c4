/*
 * Makes equality depend only on Id: any object implementing IGTCedSystemEnvs with the same Id
 * counts as equal, and the hash code comes from that Id.
 */
using Database.Model.System;
using Database.Model.Templates.System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore.Update;
using Microsoft.EntityFrameworkCore.Metadata;
using Shared.Enums.SUT;
using Microsoft.EntityFrameworkCore;
using System.Diagnostics.CodeAnalysis;
using App_CED.DApp.CoCreate.Enum;
using Microsoft.Extensions.DependencyInjection;

namespace Shared.DB.Model
{
    [Table("TblSYSTEMCED")]
    [GTCedSystemEnvAspect]
    public sealed partial class GTTblCedSystemEnv : IGTCedSystemEnvs
    {
        public override bool Equals(object obj)
        {
            var other = obj as IGTCedSystemEnvs;
            // A null argument or one not implementing the interface fails the cast and yields
            // false.
            if (other == null) return false;
            return this.AsInterface().Id == other.Id;
        }

        /// <summary>
        /// Hashing the same Id keeps equal objects' hashes equal.
        /// </summary>
        public override int GetHashCode()
            => this.AsInterface().Id.GetHashCode();
    }
}
