using System;

namespace Courier.Services.Map
{
  public class LoopedIndexResolver
  {
    /// <summary>
    /// Wraps an index into 0 to matrixSize - 1 by repeated adding or subtracting. For example, -1
    /// with size 4 gives 3, and 9 gives 1; a size of zero or less throws.
    /// </summary>
    public int Resolve(int index, int matrixSize)
    {
      if (matrixSize <= 0)
      {
        throw new ArgumentException(
          "Matrix size should be positive non zero value", nameof(matrixSize));
      }

      if (index < 0)
      {
        while (index < 0)
        {
          index += matrixSize;
        }
      }
      else if (index >= matrixSize)
      {
        while (index >= matrixSize)
        {
          index -= matrixSize;
        }
      }

      return index;
    }
  }
}
