using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace renrelio.vbecs.DAL.HL7.OpenLibrary.Messages
{
	/// <summary>
	/// An HL7 v2 ORU^R01 result message from an automated instrument: one MSH, one OBR and repeating OBX segments,
	/// segments ended by carriage returns (line feeds are taken too), fields and components separated by the
	/// characters MSH-1 and MSH-2 declare. The field positions read are listed in the README.
	/// </summary>
	public class HL7AIOruMessage
	{
		public HL7AIOruMessage(string message)
		{
			if (message == null || !message.TrimStart().StartsWith("MSH") || message.TrimStart().Length < 8)
				throw new FormatException("An HL7 message begins with an MSH segment.");

			string text = message.TrimStart();
			char fieldSeparator = text[3];
			char componentSeparator = text[4];
			List<string[]> segments = text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(s => s.Split(fieldSeparator)).ToList();

			if (segments[0][0] != "MSH" || segments[0].Length < 9 || !segments[0][8].StartsWith("ORU" + componentSeparator + "R01"))
				throw new FormatException("The message is not an ORU^R01 message (MSH-9).");

			string[] obr = segments.FirstOrDefault(s => s[0] == "OBR");
			if (obr == null)
				throw new FormatException("The message has no OBR segment.");

			ObxSegments = segments.Where(s => s[0] == "OBX").Select(s => new ObxSegment(s, componentSeparator)).ToList();
			Msh = new MshSegment(segments[0], componentSeparator);
			Obr = new ObrSegment(obr, Field(segments[0], 3, componentSeparator), componentSeparator,
				string.Join(" ", ObxSegments.Where(x => x.TestTypeId.Contains("Comment")).Select(x => x.TestResultId)));
		}

		public MshSegment Msh { get; private set; }

		public ObrSegment Obr { get; private set; }

		public List<ObxSegment> ObxSegments { get; private set; }

		/// <summary>
		/// Field n of a segment (MSH counts its field separator as MSH-1), first component only; empty when absent.
		/// </summary>
		private static string Field(string[] fields, int n, char componentSeparator)
		{
			int index = fields[0] == "MSH" ? n - 1 : n;
			return index < fields.Length ? fields[index].Split(componentSeparator)[0] : string.Empty;
		}

		public class MshSegment
		{
			internal MshSegment(string[] fields, char componentSeparator)
			{
				ReceivingFacility = Field(fields, 6, componentSeparator);
			}

			/// <summary>MSH-6: the division code.</summary>
			public string ReceivingFacility { get; private set; }
		}

		public class ObrSegment
		{
			internal ObrSegment(string[] fields, string instrumentName, char componentSeparator, string testComment)
			{
				SpecimenUid = Field(fields, 3, componentSeparator);
				string unitId = Field(fields, 2, componentSeparator);
				UnitId = unitId.Length > 0 ? unitId : SpecimenUid;
				TestName = Field(fields, 4, componentSeparator);
				InstrumentName = instrumentName;
				TestComment = testComment;
			}

			/// <summary>OBR-2, or OBR-3 when OBR-2 is empty (one sample id: a unit or a specimen).</summary>
			public string UnitId { get; private set; }

			/// <summary>OBR-3: the sample id.</summary>
			public string SpecimenUid { get; private set; }

			/// <summary>OBR-4: the test panel.</summary>
			public string TestName { get; private set; }

			/// <summary>The values (OBX-5) of the "Comment" OBX segments.</summary>
			public string TestComment { get; private set; }

			/// <summary>MSH-3: the instrument (sending application).</summary>
			public string InstrumentName { get; private set; }
		}

		public class ObxSegment
		{
			internal ObxSegment(string[] fields, char componentSeparator)
			{
				TestTypeId = Field(fields, 3, componentSeparator);
				TestResultId = Field(fields, 5, componentSeparator);
				string status = Field(fields, 11, componentSeparator);
				SpecimenActionCode = status.Length > 0 ? status[0] : ' ';
				string time = Field(fields, 14, componentSeparator);
				time = new string(time.TakeWhile(char.IsDigit).Take(14).ToArray());
				if (time.Length > 0)
					TestDateTime = DateTime.ParseExact(time, new[] { "yyyyMMddHHmmss", "yyyyMMddHHmm", "yyyyMMdd" }, CultureInfo.InvariantCulture, DateTimeStyles.None);
				TestTechId = Field(fields, 16, componentSeparator);
			}

			/// <summary>OBX-3: the test name.</summary>
			public string TestTypeId { get; private set; }

			/// <summary>OBX-5: the result text.</summary>
			public string TestResultId { get; private set; }

			/// <summary>OBX-11: the observation result status.</summary>
			public char SpecimenActionCode { get; private set; }

			/// <summary>OBX-14.</summary>
			public DateTime TestDateTime { get; private set; }

			/// <summary>OBX-16: the technologist's id.</summary>
			public string TestTechId { get; private set; }
		}
	}
}
