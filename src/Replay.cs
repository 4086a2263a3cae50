/*
 * Records a transform's position and rotation every physics step and plays them back on another
 * transform. Samples live in three parallel lists, with times measured from the start of
 * recording. Update advances a frame cursor and interpolates between neighbouring samples. Save
 * and Load flatten the samples into a comma-separated string in DataStore, seven numbers per
 * sample.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class Replay : MonoBehaviour
{
    public Transform recordTarget;
    public Transform replayTarget;
    /// <summary>
    /// Any nonzero component makes playback pin that axis to the matching component of
    /// positionOverrideValue.
    /// </summary>
    public Vector3 overridePositions;
    public Vector3 positionOverrideValue;
    public bool replayLoaded;

    List<float> times = new List<float>();
    List<Vector3> positions = new List<Vector3>();
    List<Vector3> rotations = new List<Vector3>();

    bool recording;
    bool replaying;
    float startTime;
    /// <summary>
    /// Index of the last sample at or before the playback time; it only moves forward during a
    /// replay.
    /// </summary>
    int frame;

    public void Clear()
    {
        recording = false;
        replaying = false;
        replayLoaded = false;
        times.Clear();
        positions.Clear();
        rotations.Clear();
    }

    public void StartRecording()
    {
        Clear();
        startTime = Time.time;
        recording = true;
    }

    public void StopRecording()
    {
        recording = false;
    }

    void FixedUpdate()
    {
        if (recording && recordTarget != null)
        {
            times.Add(Time.time - startTime);
            positions.Add(recordTarget.position);
            // Stored as Euler angles, the form Save writes and Load reads back.
            rotations.Add(recordTarget.rotation.eulerAngles);
        }
    }

    public void StartReplay()
    {
        startTime = Time.time;
        frame = 0;
        replaying = true;
        replayTarget.gameObject.SetActive(true);
    }

    public void StopReplay()
    {
        replaying = false;
    }

    void Update()
    {
        if (!replaying || replayTarget == null)
        {
            return;
        }

        float time = Time.time - startTime;

        // Steps past samples whose time has come, e.g. with times 0, 0.02 and 0.04 at time 0.03 it
        // stops on index 1.
        while (frame < times.Count - 1 && times[frame + 1] <= time)
        {
            frame++;
        }

        // Needs at least one sample, so StartReplay expects recorded or loaded data.
        Vector3 position = positions[frame];
        Quaternion rotation = Quaternion.Euler(rotations[frame]);

        if (frame < times.Count - 1)
        {
            // Fraction of the way to the next sample, e.g. 0.03 between 0.02 and 0.04 gives 0.5;
            // past the last sample the last pose is held.
            float t = (time - times[frame]) / (times[frame + 1] - times[frame]);
            position = Vector3.Lerp(position, positions[frame + 1], t);
            rotation = Quaternion.Slerp(rotation, Quaternion.Euler(rotations[frame + 1]), t);
        }

        if (overridePositions.x != 0) position.x = positionOverrideValue.x;
        if (overridePositions.y != 0) position.y = positionOverrideValue.y;
        if (overridePositions.z != 0) position.z = positionOverrideValue.z;

        replayTarget.position = position;
        replayTarget.rotation = rotation;
    }

    public void Save(string name)
    {
        List<string> values = new List<string>();

        for (int i = 0; i < times.Count; i++)
        {
            values.Add(Number(times[i]));
            values.Add(Number(positions[i].x));
            values.Add(Number(positions[i].y));
            values.Add(Number(positions[i].z));
            values.Add(Number(rotations[i].x));
            values.Add(Number(rotations[i].y));
            values.Add(Number(rotations[i].z));
        }

        DataStore.SetString(name, string.Join(",", values.ToArray()));
    }

    public void Load(string name)
    {
        Clear();

        string data = DataStore.GetString(name, string.Empty);

        if (data == string.Empty)
        {
            return;
        }

        string[] values = data.Split(',');

        // Reads whole groups of seven values; a trailing partial group is ignored.
        for (int i = 0; i + 6 < values.Length; i += 7)
        {
            times.Add(Number(values[i]));
            positions.Add(new Vector3(Number(values[i + 1]), Number(values[i + 2]), Number(values[i + 3])));
            rotations.Add(new Vector3(Number(values[i + 4]), Number(values[i + 5]), Number(values[i + 6])));
        }

        replayLoaded = times.Count > 0;
    }

    string Number(float value)
    {
        // Keeps at most three decimals with a dot separator, so saved replays parse the same in
        // any culture.
        return value.ToString("0.###", CultureInfo.InvariantCulture);
    }

    float Number(string value)
    {
        return float.Parse(value, CultureInfo.InvariantCulture);
    }
}
