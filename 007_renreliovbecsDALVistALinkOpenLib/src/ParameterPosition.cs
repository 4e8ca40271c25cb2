using System;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary
{
    /// <summary>
    /// The position of a parameter in an RPC call, from MinPosition to MaxPosition.
    /// </summary>
    public class ParameterPosition
    {
        public const int MinPosition = 1;
        public const int MaxPosition = 99;

        /// <exception cref="ArgumentOutOfRangeException">If position is outside MinPosition..MaxPosition.</exception>
        public ParameterPosition(int position)
        {
            if (!IsValidParameterPosition(position))
                throw new ArgumentOutOfRangeException("position", SR.Exceptions.InvalidRpcParameterPosition(typeof(ParameterPosition).Name, position, MinPosition + ".." + MaxPosition));
            Position = position;
        }

        public int Position { get; }

        public static bool IsValidParameterPosition(int position)
        {
            return position >= MinPosition && position <= MaxPosition;
        }
    }
}
