/*
 * Provides a running hash builder and four value wrappers that store each assigned number as the
 * sum of the value and a fresh random seed, subtracting the seed again when Value is read.
 */
using UnityEngine;

public struct HashUnit
{
    private static long seed = 10081;
    private static long factor = 23226;

    private long hashValue;
    /// <summary>
    /// Each Hash call folds its input in as value * factor + input, starting from the seed set
    /// here; a default struct that skips Init starts from 0. Products wrap around in the default
    /// unchecked context rather than throw.
    /// </summary>
    public void Init()
    {
        hashValue = seed;
    }

    /// <summary>
    /// Gives the same result as Hash(int), since an int's hash code is the int itself.
    /// </summary>
    public void HashTest(int i)
    {
        hashValue = hashValue * factor + i;
    }
    public void Hash(string str)
    {
        hashValue = hashValue * factor + str.GetHashCode();
    }
    public void Hash(int i)
    {
        hashValue = hashValue * factor + i.GetHashCode();
    }
    public void Hash(float i)
    {
        hashValue = hashValue * factor + i.GetHashCode();
    }
    public void Hash(double i)
    {
        hashValue = hashValue * factor + i.GetHashCode();
    }
    public void Hash(long i)
    {
        hashValue = hashValue * factor + i.GetHashCode();
    }
    public long Value
    {
        get
        {
            return hashValue;
        }
    }

}


public struct SecuredInt
{
    private static int secureMin = -33232132;
    private static int secureMax = 33232132;

    private int fakeValue;
    private int realValue;
    private int seed;

    public int Value
    {
        get { return realValue - seed; }
        set
        {
            fakeValue = value;
            // A new seed is drawn on every set; with value 5 and seed 100, realValue is 105 and
            // the getter returns 105 - 100 = 5. An unset struct has both at zero and reads 0.
            seed = Random.Range(secureMin, secureMax);
            realValue = value + seed;
        }
    }
}

public struct SecuredFloat
{
    private static float secureMin = -332332;
    private static float secureMax = 424113;

    private float fakeValue;
    private float realValue;
    private float seed;

    public float Value
    {
        get { return realValue - seed; }
        set
        {
            fakeValue = value;
            seed = Random.Range(secureMin, secureMax);
            realValue = value + seed;
        }
    }
}

public struct SecuredDouble
{

    private static int secureMin = -33233255;
    private static int secureMax = 42411323;

    private double fakeValue;
    private double realValue;
    private double seed;

    public double Value
    {
        get { return realValue - seed; }
        set
        {
            fakeValue = value;
            seed = Random.Range(secureMin, secureMax);
            realValue = value + seed;
        }
    }
}

public struct SecuredLong
{
    private static int secureMin = -31133255;
    private static int secureMax = 52411323;

    private long fakeValue;
    private long realValue;
    private long seed;

    public long Value
    {
        get { return realValue - seed; }
        set
        {
            fakeValue = value;
            seed = Random.Range(secureMin, secureMax);
            realValue = value + seed;
        }
    }
}
