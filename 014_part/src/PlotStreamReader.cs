/*
 * Walks a byte array with a movable cursor and turns two-letter mnemonics and E, %, * and & codes
 * into calls on handlers that all share the FrameState in br. ParseCommand reads one mnemonic,
 * lets its handler pull parameters through ReadDecimal, ReadInteger or ReadEncodedNumber, and then
 * skips any numeric text the handler left. In ParseEscapeSequence, * groups are runs of
 * number-plus-letter pairs that an uppercase letter ends. Parsers look ahead by reading a byte and
 * stepping Position back, so each reader leaves Position on the first byte it did not use.
 * Handlers receive this reader and may move Position themselves.
 */
using System.Collections.Generic;
using System.Text;

internal partial class PlotStreamReader
{
    /// <summary>
    /// These are the byte values of ASCII characters. Most parsers below compare with numeric
    /// literals instead, so 27 there is Escape, 59 is Semicolon, and 65 to 90 are UpperA to UpperZ;
    /// Hyphen and Minus share 45.
    /// </summary>
    public const byte Null = 0;
    public const byte EndOfText = 3;
    public const byte Tab = 9;
    public const byte LineFeed = 10;
    public const byte CR = 13;
    public const byte ShiftOut = 14;
    public const byte Escape = 27;
    public const byte Space = 32;
    public const byte Quote = 34;
    public const byte Percent = 37;
    public const byte Ampersand = 38;
    public const byte Asterisk = 42;
    public const byte Hyphen = 45;
    public const byte Colon = 58;
    public const byte Semicolon = 59;
    public const byte LessThan = 60;
    /// <summary>
    /// new is required because a constant named Equals hides the inherited object.Equals.
    /// </summary>
    public new const byte Equals = 61;
    public const byte GreaterThan = 62;
    public const byte Comma = 44;
    public const byte Minus = 45;
    public const byte Period = 46;
    public const byte Zero = 48;

    public const byte Seven = 55;

    public const byte Nine = 57;

    public const byte AtSign = 64;
    public const byte UpperA = 65;
    public const byte UpperB = 66;

    public const byte UpperC = 67;

    public const byte UpperE = 69;

    public const byte UpperG = 71;
    public const byte UpperH = 72;
    public const byte UpperI = 73;
    public const byte UpperJ = 74;

    public const byte UpperL = 76;
    public const byte UpperM = 77;
    public const byte UpperN = 78;
    public const byte UpperO = 79;
    public const byte UpperP = 80;
    public const byte UpperQ = 81;
    public const byte UpperR = 82;
    public const byte UpperS = 83;
    public const byte UpperT = 84;
    public const byte UpperU = 85;
    public const byte UpperV = 86;
    public const byte UpperW = 87;
    public const byte UpperX = 88;
    public const byte UpperY = 89;

    public const byte UpperZ = 90;

    public const byte LowerA = 97;
    public const byte LowerB = 98;
    public const byte LowerC = 99;

    public const byte LowerG = 103;
    public const byte LowerH = 104;
    public const byte LowerI = 105;
    public const byte LowerJ = 106;

    public const byte LowerL = 108;
    public const byte LowerM = 109;
    public const byte LowerN = 110;
    public const byte LowerO = 111;
    public const byte LowerP = 112;
    public const byte LowerQ = 113;
    public const byte LowerR = 114;
    public const byte LowerS = 115;
    public const byte LowerT = 116;
    public const byte LowerU = 117;
    public const byte LowerV = 118;

    public const byte LowerX = 120;
    public const byte LowerY = 121;
    /// <summary>
    /// Every read goes through these bytes; ReadByte and ReadInt16 index them at Position.
    /// </summary>
    private readonly byte[] data;
    private readonly string source;
    /// <summary>
    /// Index of the next unread byte; it equals Length once all data is consumed.
    /// </summary>
    private int position;
    /// <summary>
    /// Reads are bounded by this value, not by the array size.
    /// </summary>
    public long Length
    {
        get { return this.length; }
    }

    /// <summary>
    /// The public setter lets parsers and handlers push a byte back with Position-- after looking
    /// ahead.
    /// </summary>
    public int Position
    {
        get
        {
            return this.position;
        }

        set
        {
            this.position = value;
        }
    }
    private readonly long length;

    /// <summary>
    /// Reads until an escape byte (27) and steps back onto it, so the next parse starts there; if
    /// there is none, Position ends at Length.
    /// </summary>
    private void SkipToEscape()
    {
        while (this.Position < this.Length)
        {
            if (this.ReadByte() == 27)
            {
                this.Position--;
                return;
            }
        }
    }

    private void ReadModeSwitch()
    {
        // The number after % is read and discarded; ReadInteger leaves the following letter
        // unread, so "%-12345X" yields -12345 and the next step consumes X.
        if (!this.ReadInteger(out int mode))
        {
            return;
        }

        // The byte after the number is consumed whatever it is, so it is never taken as a new
        // code.
        if (this.Position < this.Length)
        {
            this.ReadByte();
        }
    }

    /// <summary>
    /// Parses the number-letter pairs of a b group: "2m10W" calls SetPlotMode with 2, then passes
    /// count 10 to DispatchDecode, and W, being uppercase, ends the group.
    /// </summary>
    private void ParseRasterDataSequence()
    {
        bool more = true;
        while (more && this.Position < this.Length)
        {
            // Without a leading number the group ends, and Position stays on the byte that stopped
            // ReadInteger.
            if (!this.ReadInteger(out int value))
            {
                return;
            }

            byte command = this.ReadByte();
            switch (command)
            {
                case 77:
                case 109: PlotModeSelector.SetPlotMode(value, this.br); break;
                case 86: VectorCommandHandler.HandleVectorCommand(this, value, this.br); break;
                // The decoder runs before the uppercase check below, so the payload following W is
                // read before the group ends.
                case 87: BitmapDecoder.DispatchDecode(this, value, this.br); break;
                case 89:
                case 121: PauseCommandHandler.HandlePause(value, this.br); break;
                default: break;
            }

            // An uppercase letter (65 to 90) closes the group while lowercase letters chain
            // further pairs, and every group parser here uses this rule.
            if (command >= 65 && command <= 90)
            {
                more = false;
            }
        }
    }

    /// <summary>
    /// Reads and discards the pairs of a c group up to an uppercase letter, so its values change
    /// nothing.
    /// </summary>
    private void SkipPatternSequence()
    {
        bool more = true;
        while (more && this.Position < this.Length)
        {
            if (!this.ReadInteger(out int value))
            {
                return;
            }

            byte command = this.ReadByte();
            switch (command)
            {
                case 71:
                case 81:
                case 87:
                case 103: break;
                default: break;
            }

            if (command >= 65 && command <= 90)
            {
                more = false;
            }
        }
    }

    /// <summary>
    /// Runs the same discard loop for an l group.
    /// </summary>
    private void SkipLogicalSequence()
    {
        bool more = true;
        while (more && this.Position < this.Length)
        {
            if (!this.ReadInteger(out int value))
            {
                return;
            }

            byte command = this.ReadByte();
            switch (command)
            {
                case 79:
                default:
                    break;
            }

            if (command >= 65 && command <= 90)
            {
                more = false;
            }
        }
    }

    /// <summary>
    /// Routes the X/x and Y/y values of a p group to the axis handlers; O, R and any other letters
    /// are read and dropped.
    /// </summary>
    private void ParseCursorSequence()
    {
        bool more = true;
        while (more && this.Position < this.Length)
        {
            if (!this.ReadInteger(out int value))
            {
                return;
            }

            byte command = this.ReadByte();
            switch (command)
            {
                case 88:
                case 120: XAxisHandler.HandleXAxis(value, this.br); break;
                case 89:
                case 121: YAxisHandler.HandleYAxis(value, this.br); break;
                case 79:
                case 82:
                case 111:
                case 114:
                default:
                    break;
            }

            if (command >= 65 && command <= 90)
            {
                more = false;
            }
        }
    }

    private void ParseRasterSequence()
    {
        bool more = true;
        while (more && this.Position < this.Length)
        {
            // A group with no leading number is checked for a bare C, which hands br to
            // ImageInterleaver.b; any other byte is stepped back and left for the next parse.
            if (!this.ReadInteger(out int value))
            {
                if (this.Position >= this.Length)
                {
                    break;
                }

                // ReadInteger already stepped back over the non-digit, so this reads it again;
                // "*rC" arrives here with C as that byte.
                if (this.ReadByte() == (int)'C')
                {
                    ImageInterleaver.b(this.br);
                    break;
                }

                this.Position--;
                break;
            }

            byte command = this.ReadByte();
            switch (command)
            {
                case 65:
                // A resets state.ho and its counters through FillStateInitializer, S and T store
                // their values in gv and gw, and U goes to an empty handler.
                case 97: FillStateInitializer.InitializeFillState(value, this.br); break;
                case 83:
                case 115: ColumnCountSetter.SetColumnCount(value, this.br); break;
                case 84:
                case 116: RowCountSetter.SetRowCount(value, this.br); break;
                case 85:
                case 117: StubCommandHandler.HandleStubCommand(value, this.br); break;
                default: break;
            }

            if (command >= 65 && command <= 90)
            {
                more = false;
            }
        }
    }

    /// <summary>
    /// Routes a t group: H/h goes to VerticalScaleSetter and V/v goes to HorizontalScaleSetter,
    /// while J and R are dropped.
    /// </summary>
    private void ParseResolutionSequence()
    {
        bool more = true;
        while (more && this.Position < this.Length)
        {
            if (!this.ReadInteger(out int value))
            {
                return;
            }

            byte command = this.ReadByte();
            switch (command)
            {
                case 72:
                case 104: VerticalScaleSetter.SetVerticalScale(value, this.br); break;
                case 86:
                case 118: HorizontalScaleSetter.SetHorizontalScale(value, this.br); break;
                case 74:
                case 82:
                case 106:
                case 114: break;
                default: break;
            }

            if (command >= 65 && command <= 90)
            {
                more = false;
            }
        }
    }

    /// <summary>
    /// Routes a v group; W/w passes its value to RasterHeaderReader as a byte count, and those
    /// bytes are read in place before the uppercase check ends the group.
    /// </summary>
    private void ParseColorSequence()
    {
        bool more = true;
        while (more && this.Position < this.Length)
        {
            if (!this.ReadInteger(out int value))
            {
                return;
            }

            byte command = this.ReadByte();
            switch (command)
            {
                case 65:
                case 97: WidthSetter.SetWidth(value, this.br); break;
                case 66:
                case 98: YOffsetSetter.SetYOffset(value, this.br); break;
                case 67:
                case 99: XOffsetSetter.SetXOffset(value, this.br); break;
                case 73:
                case 105: IgnoredCommandHandler.HandleIgnoredCommand(value, this.br); break;
                case 87:
                case 119: RasterHeaderReader.ReadRasterHeader(this, value, this.br); break;
                default: break;
            }

            if (command >= 65 && command <= 90)
            {
                more = false;
            }
        }
    }

    /// <summary>
    /// Dispatches on the lowercase letter after *; any other byte matches nothing and falls
    /// straight through to the skip below.
    /// </summary>
    private void ParseStarSequence()
    {
        if (this.Position < this.Length)
        {
            switch ((char)this.ReadByte())
            {
                case 'b': this.ParseRasterDataSequence(); break;

                case 'c': this.SkipPatternSequence(); break;

                case 'l': this.SkipLogicalSequence(); break;

                case 'p': this.ParseCursorSequence(); break;

                case 'r': this.ParseRasterSequence(); break;

                case 't': this.ParseResolutionSequence(); break;

                case 'v': this.ParseColorSequence(); break;

                default:
                    break;
            }
        }

        // Runs even when the group ended early, discarding every byte up to the next escape,
        // including any payload a handler left unread.
        this.SkipToEscape();
    }

    private void ParseEscapeSequence()
    {
        bool more = true;
        long end = this.Length;
        while (more && this.Position < end)
        {
            byte code = this.ReadByte();
            switch (code)
            {
                // E calls br.af and % reads a mode switch; the loop then continues, so a code
                // directly after them is handled in the same call.
                case 69: this.br.af(); break;
                case 37: this.ReadModeSwitch(); break;
                case 42: this.ParseStarSequence(); break;
                // & and everything after it up to the next escape are skipped; the escape is
                // stepped back onto and the call ends.
                case 38:
                    {
                        while (this.Position < end)
                        {
                            code = this.ReadByte();
                            if (code == 27)
                            {
                                this.Position--;
                                more = false;
                                break;
                            }
                        }

                        break;
                    }

                // Any other byte, including the escape that ParseStarSequence stops on, is pushed
                // back and ends the call.
                default:
                    {
                        this.Position--;
                        more = false;
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Performs the same scan as SkipToEscape: it stops with the escape byte still unread, or at
    /// Length.
    /// </summary>
    private void SkipToNextEscape()
    {
        while (this.Position < this.Length)
        {
            if (this.ReadByte() == 27)
            {
                this.Position--;
                return;
            }
        }
    }

    private void ParseCommand()
    {
        bool more = true;
        // Two bytes must remain to form a mnemonic; with one byte left, nothing is read.
        while (more && this.Position + 1 < this.Length)
        {
            byte[] mnemonic = new byte[2];
            int count = 0;
            // CR, LF and space are written into the current slot but do not advance count, so the
            // next byte overwrites them and "P A" still yields PA. If data runs out before a
            // second letter, the name matches no case.
            while (this.Position < this.Length)
            {
                mnemonic[count] = this.ReadByte();
                if (((((mnemonic[count] != 13) && (mnemonic[count] != 10)) && (mnemonic[count] != 32)) && (++count > 1)))
                {
                    break;
                }
            }

            string name = Encoding.ASCII.GetString(mnemonic);
            // Each handler reads its own parameters from this reader; unknown mnemonics do nothing
            // here, and the scan below drops their parameters.
            switch (name)
            {
                case "CO": SkipQuotedString.SkipQuoted(this, this.br); break;
                case "DF": ResetState.ResetAll(this.br); break;
                case "IN": Initializer.Initialize(this, this.br); break;
                case "IP": InitialPointReader.ApplyInitialPoint(this, this.br); break;
                case "IR": InitialRelativePoint.ApplyInitialRelativePoint(this, this.br); break;
                case "IW": SkipFourFloats.SkipFloats(this, this.br); break;
                case "PG": PageTags.a(this, this.br); break;
                case "RO": RotationSetter.ApplyRotation(this, this.br); break;
                case "SC": ViewScaler.ApplyScale(this, this.br); break;
                case "AA": ArcAbsoluteCommand.ExecuteArcAbsolute(this, this.br); break;
                case "AR": ArcRelativeCommand.ExecuteArcRelative(this, this.br); break;
                case "AT": ArcThroughCommand.ExecuteArcThrough(this, this.br); break;
                case "CI": CircleCommand.ExecuteCircle(this, this.br); break;
                case "PA": PlotAbsoluteCommand.ExecutePlotAbsolute(this, this.br); break;
                case "PD": PenDownCommand.ExecutePenDown(this, this.br); break;
                case "PE": PathDataReader.ParsePathData(this, this.br); break;
                case "PR": PlotRelativeCommand.ExecutePlotRelative(this, this.br); break;
                case "PU": PenUpCommand.ExecutePenUp(this, this.br); break;
                case "RT": RelativeCurve.ApplyRelativeCurve(this, this.br); break;
                case "EA": AbsoluteRectangle.ApplyAbsoluteRectangle(this, this.br); break;
                case "EP": SubpathFlusher.FlushAllSubpaths(this, this.br); break;
                case "ER": RelativeRectangle.ApplyRelativeRectangle(this, this.br); break;
                case "EW": EllipticArc.ApplyEllipticArc(this, this.br); break;
                case "FP": FillPathCommand.ApplyFillPath(this, this.br); break;
                case "PM": SubpathCommand.ApplySubpathCommand(this, this.br); break;
                case "RA": AbsoluteIntRectangle.ApplyIntRectangle(this, this.br); break;
                case "RR": RelativeIntRectangle.ApplyRelativeIntRectangle(this, this.br); break;
                case "WG": EllipticArcInt.ApplyEllipticArcInt(this, this.br); break;
                case "AC": FloatPairDiscard.DiscardFloatPair(this, this.br); break;
                case "FT": FillTypeSetter.ApplyFillType(this, this.br); break;
                case "LA": LineAttributes.ApplyLineAttributes(this, this.br); break;
                case "LT": LineStyle.ApplyLineStyle(this, this.br); break;
                case "PW": PrintMetrics.a(this, this.br); break;
                case "SP": PresetSelector.SelectPreset(this, this.br); break;
                case "UL": DashPattern.ApplyDashPattern(this, this.br); break;
                case "WU": WidthUnits.ApplyWidthUnits(this, this.br); break;
                case "AD": AxisDefinitions.ApplyAxisDefinitions(this, this.br); break;
                case "CP": ControlPointSetter.ApplyControlPoint(this, this.br); break;
                case "DI": DirectionAngle.ApplyDirectionAngle(this, this.br); break;
                case "DR": DragRotation.ApplyDragRotation(this, this.br); break;
                case "DT": DataTerminator.ApplyDataTerminator(this, this.br); break;
                case "ES": EdgeSizeSetter.ApplyEdgeSize(this, this.br); break;
                case "LB": LabelTags.b(this, this.br); break;
                case "LO": LayerOrderSetter.ApplyLayerOrder(this, this.br); break;
                case "SA": SourceReset.ResetSource(this.br); break;
                case "SD": StickSettings.ApplyStickSettings(this, this.br); break;
                case "SI": InputPointSetter.ApplyInputPoint(this, this.br); break;
                case "SL": StrokeWidthSetter.ApplyStrokeWidth(this, this.br); break;
                case "SR": CenterRectangle.ApplyCenterRectangle(this, this.br); break;
                case "SS": StateSaver.SaveState(this, this.br); break;
                case "TD": TypeDefinition.ApplyTypeDefinition(this, this.br); break;
                case "BP": BinaryParser.ParseBinary(this, this.br); break;
                case "CT": CapTypeSetter.ApplyCapType(this, this.br); break;
                case "DL": GlyphDefinition.ApplyGlyphDefinition(this, this.br); break;
                case "EC": IntDiscard.DiscardInt(this); break;
                case "FR": FrameRectangle.ApplyFrameRectangle(this.br); break;
                case "MC": ConditionalSkip.SkipConditional(this); break;
                case "NR": SkipIntReader.ApplySkipInt(this, this.br); break;
                case "PS": PointSetup.ApplyPointSetup(this, this.br); break;
                case "QL": IgnoreIntReader.IgnoreInt(this); break;
                case "CR": ColorRangeReader.ReadColorRanges(this, this.br); break;
                case "NP": NoPrintTags.a(this, this.br); break;
                case "PC": PaletteBuilder.ApplyPalette(this, this.br); break;
                case "TR": TrailerReader.ReadTrailer(this); break;
                case "BR": BarcodeTags.a(this, this.br); break;
                case "BZ": BlockTags.a(this, this.br); break;
                case "PP": PaperReader.SkipPaper(this); break;
                case "LM": LayoutReader.ReadLayout(this, this.br); break;

                default: break;
            }

            // Skips digits, '-', '.', ',', space, CR, LF and ';' left after the handler, then
            // steps back onto the first other byte and stops, so each call handles one mnemonic.
            // For "PA10,20;PD;" the PA handler stops at P, the scan ends at once, and PD is left
            // for the next call.
            while (this.Position < this.Length)
            {
                byte next = this.ReadByte();
                if ((next < 48 || next > 57) && next != 45 && next != 46 && next != 44 && next != 32 && next != 13 && next != 10 && next != 59)
                {
                    more = false;
                    this.Position--;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Decodes one number written least significant digit first. Each byte below the terminator
    /// range adds (byte-63) times the current power of the radix, and a byte at or above 95
    /// (base32) or 191 (otherwise) adds (byte-terminatorStart) and ends the number.
    /// </summary>
    public bool ReadEncodedNumber(bool base32, int fractionBits, out float value)
    {
        if (this.Position >= this.Length)
        {
            value = 0;
            return false;
        }

        int result = 0;
        int terminatorStart = base32 ? 95 : 191;
        int radix = base32 ? 32 : 64;
        int multiplier = 1;
        bool more = true;
        while (more && this.Position < this.Length)
        {
            byte raw = this.ReadByte();
            switch (raw)
            {
                // Whitespace between digits is skipped.
                case 13:
                case 10:
                case 9:
                case 32: break;
                default:
                    {
                        int digit = raw;
                        // A byte below 63 is pushed back and the whole number fails, discarding
                        // any digits already read.
                        if (digit < 63)
                        {
                            this.Position--;
                            value = 0;
                            return false;
                        }

                        if (digit >= terminatorStart)
                        {
                            digit -= terminatorStart;
                            more = false;
                        }
                        else
                        {
                            digit -= 63;
                        }

                        result += multiplier * digit;
                        multiplier *= radix;
                        break;
                    }
            }
        }

        // The low bit carries the sign: even results are halved and odd ones become (1-result)/2.
        // In base32, bytes 64 then 96 give 1+32*1=33, which becomes -16; a single base64 byte 194
        // gives 3, which becomes -1.
        if ((result % 2) == 1)
        {
            result = (1 - result) / 2;
        }
        else
        {
            result /= 2;
        }

        // fractionBits then divides by a power of two, so result 2 with fractionBits 1 gives 1.0.
        // Running out of data before a terminator still returns true with the digits seen so far.
        value = (float)result / (float)(1 << fractionBits);
        return true;
    }

    /// <summary>
    /// Collects digits, '-' and '.' and parses them with the invariant culture, so '.' is the
    /// decimal point whatever the machine's locale.
    /// </summary>
    public bool ReadDecimal(out float value)
    {
        List<byte> digits = new List<byte>();
        while (this.Position < this.Length)
        {
            byte current = this.ReadByte();
            switch (current)
            {
                // ';' is consumed either way; with no digits it returns false, so "PD;" ends the
                // pen loop at once.
                case 59:
                    {
                        if (digits.Count > 0)
                        {
                            return float.TryParse(Encoding.ASCII.GetString(digits.ToArray()), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value);
                        }

                        value = 0;
                        return false;
                    }

                // Space, comma and tab end a number but are skipped before one starts, so "10, 20"
                // reads 10 and then 20.
                case 32:
                case 44:
                case 9:
                    {
                        if (digits.Count > 0)
                        {
                            return float.TryParse(Encoding.ASCII.GetString(digits.ToArray()), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value);
                        }

                        continue;
                    }

                // CR and LF are skipped even inside a number, so digits split by a line break are
                // joined.
                case 13:
                case 10: continue;
                default:
                    {
                        // Any other byte is left unread for the caller, so "10P" returns 10 with
                        // Position on P. Text such as "-" or "1.2.3" fails TryParse and returns
                        // false.
                        if ((current < 48 || current > 57) && (current != 45 && current != 46))
                        {
                            this.Position--;
                            if (digits.Count > 0)
                            {
                                return float.TryParse(Encoding.ASCII.GetString(digits.ToArray()), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value);
                            }

                            value = 0;
                            return false;
                        }

                        digits.Add(current);
                        // At the last byte the digits are parsed at once, because otherwise the
                        // loop would end in the failure path below.
                        if (this.Position == this.Length)
                          return float.TryParse(Encoding.ASCII.GetString(digits.ToArray()), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value);
      
                        continue;
                    }
            }
        }

        value = 0;
        return false;
    }

    /// <summary>
    /// Works like ReadDecimal, except that ';' acts as an ordinary separator and '.' is not
    /// collected, so "1.5" yields 1 and leaves ".5" unread; values beyond int range fail TryParse.
    /// </summary>
    public bool ReadInteger(out int value)
    {
        List<byte> digits = new List<byte>();
        while (this.Position < this.Length)
        {
            byte current = this.ReadByte();
            switch (current)
            {
                case 32:
                case 44:
                case 59:
                case 9:
                    {
                        if (digits.Count > 0)
                        {
                            return int.TryParse(Encoding.ASCII.GetString(digits.ToArray()), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value);
                        }

                        continue;
                    }

                case 13:
                case 10: continue;
                default:
                    {
                        if ((current < 48 || current > 57) && current != 45)
                        {
                            this.Position--;
                            if (digits.Count > 0)
                            {
                                return int.TryParse(Encoding.ASCII.GetString(digits.ToArray()), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value);
                            }

                            value = 0;
                            return false;
                        }

                        digits.Add(current);
                        if (this.Position == this.Length)
                          return int.TryParse(Encoding.ASCII.GetString(digits.ToArray()), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value);
      
                        continue;
                    }
            }
        }

        value = 0;
        return false;
    }

    /// <summary>
    /// There is no bounds check: callers test Position &lt; Length first, and reading past the
    /// array end throws IndexOutOfRangeException.
    /// </summary>
    public byte ReadByte()
    {
        byte current = this.data[this.Position];
        this.Position++;
        return current;
    }

    public short ReadInt16()
    {
        // BitConverter uses the machine's byte order; on a little-endian machine the bytes 0x10,
        // 0x00 give 16.
        short result = System.BitConverter.ToInt16(this.data, this.Position);
        this.Position += 2;
        return result;
    }
}
