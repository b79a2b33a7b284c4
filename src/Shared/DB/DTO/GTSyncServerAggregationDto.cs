using Shared.Extensions;

namespace Shared.DB.DTO;

/// <summary>
/// dto to show sync server aggregation info
/// </summary>
public class GTSyncServerAggregationDto
{
    #region properties

    private string _displayName;

    /// <summary>
    /// display name: if empty, servername is shown
    /// </summary>
    public string DisplayName
    {
        get
        {
            // Falls back to the server name when the stored display name is empty, as judged by
            // IsEmpty.
            if (!_displayName.IsEmpty())
            {
                return _displayName;
            }

            return TxtServername;
        }
        set
        {
            _displayName = value;
        }
    }

    public long GroupId { get; set; }

    public long IntId { get; set; }

    public bool IsMain { get; set; }

    /// <summary>
    /// Derived from IsMain, so every server is exactly one of main or satellite.
    /// </summary>
    public bool IsSatellite => !IsMain;

    public int Position { get; set; }

    /// <summary>
    /// shared path (display)
    /// </summary>
    public string TxtPathDisplay { get; set; }

    public string TxtServername { get; set; }

    #endregion
}
