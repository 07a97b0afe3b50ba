/*
 * Serializes a Unity AudioClip to and from a binary stream. Write emits a property count of 5,
 * then the name, sample count, channel count, frequency and the raw float sample array. Read
 * consumes the same fields in that fixed order and rebuilds a clip from them.
 */
using UnityEngine;
using System.ComponentModel;

[EditorBrowsable(EditorBrowsableState.Never)]
public sealed class ES2_AudioClip : ES2Type
{
    public ES2_AudioClip ():base(typeof(AudioClip))
    {
        key = 25;
    }

	public override void Write(object data, ES2Writer writer)
	{
		AudioClip clip = (AudioClip)data;
        writer.writer.Write((byte)5); // write the number of properties
        // GetData fills one float per sample per channel, so a stereo clip of 44100 samples needs
        // 88200 values.
        float[] values = new float[clip.samples * clip.channels];
	    clip.GetData(values, 0);
	    writer.writer.Write(clip.name);
	    writer.writer.Write(clip.samples);
        writer.writer.Write(clip.channels);
        writer.writer.Write(clip.frequency);
        writer.Write<float>(values);
    }

    public override object Read (ES2Reader reader) 
	{
		AudioClip clip = null;
        string name = string.Empty;
        int samples = 0, channels=0, frequency=0;
        int count = reader.reader.ReadByte();
        // Fields are matched by position, so a count below 5 leaves the clip null, and a count
        // above 5 returns at index 5 without reading any further fields.
        for (int i = 0; i < count; i++) {
            switch(i) {
                case 0: // name
                    name = reader.reader.ReadString();
                    break;
                case 1: // samples
                    samples = reader.reader.ReadInt32();
                    break;
                case 2: // channels
                    channels = reader.reader.ReadInt32();
                    break;
                case 3: // frequency
                    frequency = reader.reader.ReadInt32();
                    break;
                case 4: // values data
                    clip = AudioClip.Create(name, samples, channels, frequency, false);
                    clip.SetData(reader.ReadArray<float>(new ES2_float()), 0);
                    break;
                default:
                    return clip;
            }
        }
        return clip;
	}
}
