/*
 * An abstract factory for yield curve representations. Callers read Name, LongName and
 * FittingQuality, each of which forwards to a protected abstract getter, and call Create once per
 * reference date and currency to get a fresh curve to fill with instruments. Subclasses decide the
 * curve type and what the info output holds. The annotation is fixed at construction.
 */
using System;
using Dalvelix.BasicComponents;
using Dalvelix.MathLibrary.GridPointCurves;

namespace Dalvelix.Finance.MarketData.YieldCurves
{
    /// <summary>
    /// A yield curve representation: creates curves of one kind for a reference date and
    /// currency.
    /// </summary>
    public abstract class BootstrapTraits : IIdentifierNameable
    {
        protected BootstrapTraits(string annotation)
        {
            Annotation = annotation;
        }

        public string Annotation { get; private set; }

        /// <summary>
        /// Read through GetName each time; nothing is cached here.
        /// </summary>
        public IdentifierString Name
        {
            get { return GetName(); }
        }

        public IdentifierString LongName
        {
            get { return GetLongName(); }
        }

        public FittingQuality FittingQuality
        {
            get { return GetFittingQuality(); }
        }

        public abstract InfoOutputDetailLevel InfoOutputDetailLevel { get; }

        public abstract bool TrySetInfoOutputDetailLevel(InfoOutputDetailLevel infoOutputDetailLevel);

        public abstract void FillInfoOutput(InfoOutput infoOutput, string categoryName = "General");

        public abstract IBootstrapTraits Create(DateTime referenceDate, Currency currency);

        protected abstract IdentifierString GetLongName();

        protected abstract IdentifierString GetName();

        protected abstract FittingQuality GetFittingQuality();
    }
}
