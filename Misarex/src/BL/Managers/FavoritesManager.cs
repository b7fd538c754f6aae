using Misarex.DAL;

namespace Misarex.BL.Managers;

public static class FavoritesManager
{
    static FavoritesManager()
    {}

    public static bool IsFavorite(int infoId)
    {
        return DataManager.GetIsFavorite(infoId);
    }

    /// <summary>
    /// Adding an info that is already a favourite does nothing (InfoID is unique).
    /// </summary>
    public static void AddFavorite(int infoId)
    {
        if (!IsFavorite(infoId))
            DataManager.SaveFavorite(new Favorite() { InfoID = infoId });
    }

    public static void RemoveFavorite(int infoId)
    {
        DataManager.DeleteFavorite(infoId);
    }
}
