#!/usr/bin/env python3
"""Stand-in for the XACT authoring tool (Windows-only, not here): writes blank XACT banks that MonoGame reads.

The game's music is missing. This writes Content/audio.xgs (format 42, categories Global, Default and Music),
Content/Wave Bank.xwb (format 46, one short silent 16-bit PCM wave) and Content/Sound Bank.xsb (format 43,
one looping cue a music name, each playing the silent wave in the category Music).

The cues are the menu and map music and every stage's music name in the level (Xml/CPP-Editor-Save.xml).
Run it again when the level names other music:  python3 stubs/xact_banks.py
"""
import os, re, struct

HERE = os.path.dirname(os.path.abspath(__file__))
CONTENT = os.path.join(HERE, "..", "002_CherryPokePrison", "Content")
WAVE_BANK = b"Wave Bank"
RATE = 22050
SILENCE = b"\0\0" * (RATE // 2)
ZERO_DB = 180  # XACT's volume byte for 0 dB


def cue_names():
    with open(os.path.join(CONTENT, "Xml", "CPP-Editor-Save.xml"), encoding="utf-8") as f:
        names = re.findall(r"<m_sMusicName>([^<]+)</m_sMusicName>", f.read())
    return sorted(set(["Episode.3.Menu.Music", "Episode.3.Map.Music"] + names))


def settings():
    """audio.xgs: a 77-byte header, the categories, then their names."""
    categories = [(b"Global", 0xFF), (b"Default", 0xFF), (b"Music", 1)]
    header_size = 77
    cats_offset = header_size
    names_offset = cats_offset + 10 * len(categories)
    body = b"".join(struct.pack("<BHHBHBB", limit, 0, 0, 0, 0, ZERO_DB, 0x02) for _, limit in categories)
    names = b"".join(name + b"\0" for name, _ in categories)
    header = struct.pack("<4sHHHIIB", b"XGSF", 45, 42, 0, 0, 0, 3)
    header += struct.pack("<HHHHHHH", len(categories), 0, 0x16, 0x16, 0, 0, 0)
    header += struct.pack("<11I", cats_offset, 0, 0, 0, 0, 0, names_offset, names_offset + len(names), 0, 0, 0)
    assert len(header) == header_size
    return header + body + names


def wave_bank():
    """Wave Bank.xwb: header with five segments, bank data, one entry's metadata, then the wave."""
    data_offset, meta_offset = 52, 52 + 84
    play_offset = meta_offset + 24
    fmt = 0 | (1 << 2) | (RATE << 5) | (2 << 23) | (1 << 31)  # PCM, mono, 16-bit, block align 2
    header = struct.pack("<4sii", b"WBND", 46, 44)
    header += struct.pack("<10i", data_offset, 84, meta_offset, 24, 0, 0, 0, 0, play_offset, len(SILENCE))
    bank = struct.pack("<ii64siii", 0, 1, WAVE_BANK, 24, 64, 4)
    meta = struct.pack("<iIiiii", 0, fmt & 0xFFFFFFFF, 0, len(SILENCE), 0, 0)
    return header + bank + meta + SILENCE


def sound_bank(cues):
    """Sound Bank.xsb: complex cues, each with one sound whose one clip loops the wave forever."""
    header_size = 74
    wave_bank_names = header_size
    complex_cues = wave_bank_names + 64
    cue_size, sound_size, clip_event_size = 15, 19, 17
    sounds = complex_cues + cue_size * len(cues)
    names = b"".join(name.encode() + b"\0" for name in cues)
    names_offset = sounds + (sound_size + clip_event_size) * len(cues)

    out = struct.pack("<4sHHHIIB", b"SDBK", 46, 43, 0, 0, 0, 3)
    out += struct.pack("<HHHHBHHH", 0, len(cues), 0, len(cues), 1, len(cues), len(names), 0)
    out += struct.pack("<10I", 0, complex_cues, names_offset, 0, 0, 0, wave_bank_names, 0, 0, sounds)
    assert len(out) == header_size
    out += struct.pack("<64s", WAVE_BANK)
    for i in range(len(cues)):
        out += struct.pack("<BIIBHHB", 0x04, sounds + (sound_size + clip_event_size) * i, 0, 0xFF, 0, 0, 0)
    for i in range(len(cues)):
        clip_offset = sounds + (sound_size + clip_event_size) * i + sound_size
        out += struct.pack("<BHBhBHB", 0x01, 2, ZERO_DB, 0, 0, 0, 1)            # complex sound, category Music
        out += struct.pack("<BIHH", ZERO_DB, clip_offset, 0, 0)                 # its one clip
        out += struct.pack("<BIHBBHBBHH", 1, 1, 0, 0, 0, 0, 0, 255, 0, 0)       # play wave 0, loop forever
    return out + names


def main():
    cues = cue_names()
    for name, data in (("audio.xgs", settings()), ("Wave Bank.xwb", wave_bank()), ("Sound Bank.xsb", sound_bank(cues))):
        with open(os.path.join(CONTENT, name), "wb") as f:
            f.write(data)
    print("cues:", ", ".join(cues))


if __name__ == "__main__":
    main()
