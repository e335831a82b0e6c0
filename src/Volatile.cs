using System.Collections.Generic;

/// <summary>
/// A value that tells its listeners (through actual) when it changes. Writing the value it already
/// holds notifies nobody.
/// </summary>
public class Volatile<T>
{
    private T value;

    public Volatile()
    {
        actual = new Actual<T>(() => value);
    }

    public Actual<T> actual { get; private set; }

    public T Value
    {
        get { return value; }
        set
        {
            if (EqualityComparer<T>.Default.Equals(this.value, value))
                return;

            this.value = value;
            actual.Notify(value);
        }
    }
}
