/*
 * Plain data holders that pair an event id with either a banner category or a difficulty id. The
 * default constructors set the ids to 0 and the type to NONE.
 */
using UnityEngine;

public class EventBannerData
{
    public int eventId;
    public RequestCategoryType type;

    public EventBannerData()
    {
        this.eventId = 0;
        this.type = RequestCategoryType.NONE;
    }

    public EventBannerData(int eid, RequestCategoryType t)
    {
        this.eventId = eid;
        this.type = t;
    }
}

public class EventDifficultyData
{
    public int eventId;
    public int difficultyId;

    public EventDifficultyData()
    {
        this.eventId = 0;
        this.difficultyId = 0;
    }

    public EventDifficultyData(int eid, int did)
    {
        this.eventId = eid;
        this.difficultyId = did;
    }
}

/// <summary>
/// Has the same shape as EventDifficultyData: an event id plus a difficulty id.
/// </summary>
public class EventFriendItemData
{
    public int eventId;
    public int difficultyId;

    public EventFriendItemData()
    {
        this.eventId = 0;
        this.difficultyId = 0;
    }

    public EventFriendItemData(int eid, int did)
    {
        this.eventId = eid;
        this.difficultyId = did;
    }
}
