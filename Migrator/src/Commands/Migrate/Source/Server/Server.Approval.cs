/*
 * Defines three server tag approval levels, each marked EnumMember for data contract
 * serialization.
 */
using System.Runtime.Serialization;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Server
{
    public enum ApproveServerTagsType
    {
        [EnumMember]
None,

        [EnumMember]
Warn,

        [EnumMember]
        Strict,
    }
}
