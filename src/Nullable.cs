/// <summary>
/// Lets an instance be tested as a bool: true whenever the reference is non-null.
/// </summary>
public class Nullable
{

 public static implicit operator bool(Nullable o)
 {
  return o != null;
 }

}
