/*
 * Holds a range with Min and Max bounds alongside the Begin, End and Radius values inherited from
 * Range, and compares two such ranges value by value.
 */
using System;


namespace Velteto.Chart
{
  public class RangeMinMax : Range
  {
    public RangeMinMax()
    {
      this.min = 0;
      this.max = 0;
      this.Begin = 0;
      this.End = 0;
    }
    public RangeMinMax(double min, double begin, double max, double end)
    {
      this.min = min;
      this.Begin = begin;
      this.max = max;
      this.End = end;
      // Radius is set to -1 when no radius is given.
      this.Radius = -1;
    }
    public RangeMinMax(double min, double begin, double max, double end, double radius)
    {
      this.min = min;
      this.Begin = begin;
      this.max = max;
      this.End = end;
      this.Radius = radius;
    }
    /// <summary>
    /// Copies all five values from the given range; a null range throws when its Min is read.
    /// </summary>
    public RangeMinMax(RangeMinMax range)
    {
      this.min = range.Min;
      this.Begin = range.Begin;
      this.max = range.Max;
      this.End = range.End;
      this.Radius = range.Radius;
    }
    private double min;
    public double Min
    {
      get { return min; }
      set { min = value; }
    }
    private double max;
    public double Max
    {
      get { return max; }
      set { max = value; }
    }
    public override bool Equals(object obj)
    {
      RangeMinMax range = obj as RangeMinMax;
      if( range == null )
      {
        return false;
      }
      // All five values must match; double.Equals treats two NaN values as equal, unlike ==.
      if( range.Begin.Equals( this.Begin ) &&
        range.End.Equals( this.End ) &&
        range.Min.Equals( this.min ) &&
        range.Max.Equals( this.max ) &&
        range.Radius.Equals( this.Radius ) )
      {
        return true;
      }
      return false;
    }
    public override int GetHashCode()
    {
      return base.GetHashCode();
    }
  }
}
