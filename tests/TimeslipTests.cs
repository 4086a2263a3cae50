/*
 * Fills every public field of a Timeslip through reflection, rebuilds a copy from Serialize
 * output, and compares each field.
 */
using System.Reflection;
using Xunit;

public class TimeslipTests
{
    [Fact]
    public void EveryFieldSurvivesSerialize()
    {
        Timeslip slip = new Timeslip();
        FieldInfo[] fields = typeof(Timeslip).GetFields();
        for (int i = 0; i < fields.Length; i++)
        {
            // Each float field gets a different value, e.g. the third gets about -3.7037, so a
            // field read back into the wrong slot or with lost digits fails.
            fields[i].SetValue(slip, fields[i].FieldType == typeof(bool) ? (object)true : -1.2345678f * (i + 1));
        }

        Timeslip copy = new Timeslip(slip.Serialize());

        foreach (FieldInfo field in fields)
        {
            Assert.Equal(field.GetValue(slip), field.GetValue(copy));
        }
    }
}
