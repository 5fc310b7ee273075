using System;

public class LevelInfo
{
    #region Class

    #endregion

    #region Fields and methods

    public int levelNumb;

    /// <summary>
    /// 0 is locked, 1 unlocked with no star, n+1 means n stars, e.g. 4 is three stars.
    /// </summary>
    public int numb;

    #endregion

    #region Attribute

    /// <summary>
    /// 0: Lock, 1: Unlocked, 2: Star
    /// </summary>
    public bool IsLock
    {
        get
        {
            return numb == 0;
        }
    }

    #endregion

    #region Unity methods

    #endregion

    #region Methods

    public int GetStar()
    {
        // Returns -1 for a locked level.
        return numb - 1;
    }

    /// <summary>
    /// Return true if the level state is changed
    /// </summary>
    /// <returns></returns>
    public bool Unlock()
    {
        if (numb == 0)
        {
            numb = 1;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Return true if the star state is changed
    /// </summary>
    /// <param name="star"></param>
    /// <returns></returns>
    public bool SetStar(int star)
    {
        // Stars only go up; a lower score keeps the saved best.
        if (star + 1 > numb)
        {
            numb = star + 1;
            return true;
        }
        return false;
    }

    #endregion
}
