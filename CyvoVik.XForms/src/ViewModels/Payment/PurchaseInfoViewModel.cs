/*
 * Converts a purchase-info service result into display objects: a titled description split into
 * plain and link parts, plus one PurchaseMode per offered mode. PurchaseInfoViewModel uses the
 * modes' Lint values to decide whether the user must log in or must make a purchase.
 * PurchaseItemData bundles an item's id, name and type with that view model.
 * PurchaseItemResultViewModel lets one party record a single purchase outcome while another awaits
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using CyvoVik.XForms.Data.Interfaces.Payment;
using CyvoVik.XForms.Data.Interfaces.Payment.Model;

namespace CyvoVik.XForms.ViewModels.Payment
{
    public class Description
    {
        /// <summary>
        /// Dereferences descripcion and its Descripcion list directly, so both must be non-null.
        /// </summary>
        public Description(DescripcionResult descripcion)
        {
            Title = descripcion.Titulo;
            DescriptionParts = new List<DescriptionPart>();
            // Each item with a non-empty Link becomes a LinkDescriptionPart, and every other item
            // becomes a plain DescriptionPart, keeping the source order. PurchaseMode splits its
            // description the same way.
            foreach (var item in descripcion.Descripcion)
            {
                if (!string.IsNullOrEmpty(item.Link))
                {
                    DescriptionParts.Add(new LinkDescriptionPart(item));
                }
                else
                {
                    DescriptionParts.Add(new DescriptionPart(item));
                }
            }
        }

        public string Title { get; private set; }

        public IList<DescriptionPart> DescriptionParts { get; private set; }
    }

    public class DescriptionPart
    {
        public DescriptionPart(DescripcionItem item)
        {
            Text = item.Texto;
        }

        public string Text { get; private set; }
    }

    public class PurchaseMode
    {
        public PurchaseMode(ModoResult modo)
        {
            Title = modo.Titulo;
            Lint = modo.Lint;
            Price = modo.Texto_Precio;
            ButtonText = modo.Texto_Boton;
            ContractType = modo.Tipo_Contrato;
            DescriptionParts = new List<DescriptionPart>();
            foreach (var item in modo.Descripcion)
            {
                if (!string.IsNullOrEmpty(item.Link))
                {
                    DescriptionParts.Add(new LinkDescriptionPart(item));
                }
                else
                {
                    DescriptionParts.Add(new DescriptionPart(item));
                }
            }
            PriceDescription = modo.Desc_Texto_Precio;
        }

        public string Title { get; private set; }

        public Lint Lint { get; private set; }

        public string Price { get; private set; }

        public string ButtonText { get; private set; }

        public string ContractType { get; private set; }

        public IList<DescriptionPart> DescriptionParts { get; private set; }

        public string PriceDescription { get; private set; }
    }

    public class LinkDescriptionPart : DescriptionPart
    {
        public LinkDescriptionPart(DescripcionItem item) : base(item)
        {
            Link = item.Link;
        }
        public string Link { get; private set; }
    }

    public class PurchaseInfoViewModel
    {
        /// <summary>
        /// Expects Aviso_Consumo, its Descripcion and its Modalidades_Compra.Modos to be present;
        /// the modes are copied in order into Modes.
        /// </summary>
        public PurchaseInfoViewModel(PurchaseInfoResult serviceResult)
        {
            MicroDBKey = serviceResult.Aviso_Consumo.MicroDBKey;
            Description = new Description(serviceResult.Aviso_Consumo.Descripcion);
            Modes = new List<PurchaseMode>();
            foreach (var item in serviceResult.Aviso_Consumo.Modalidades_Compra.Modos)
            {
                Modes.Add(new PurchaseMode(item));
            }
        }

        public MicroDBKey MicroDBKey { get; set; }

        public Description Description { get; private set; }

        public IList<PurchaseMode> Modes { get; private set; }

        /// <summary>
        /// True when at least one mode carries Lint.TO_LOGIN; with no modes it is false.
        /// </summary>
        public bool MustRegister
        {
            get
            {
                return Modes.Any(o => o.Lint == Lint.TO_LOGIN);
            }
        }

        /// <summary>
        /// True unless some mode carries Lint.TO_CONTINUE, so an empty Modes list yields true. With
        /// two modes whose Lints are TO_LOGIN and TO_CONTINUE, MustRegister is true and this is
        /// false.
        /// </summary>
        public bool MustPerformPurchase
        {
            get { return !Modes.Any(o => o.Lint == Lint.TO_CONTINUE); }
        }
    }

    public class PurchaseItemData
    {
        public PurchaseItemData(string id, string name, PurchaseType type, PurchaseInfoViewModel viewModel)
        {
            Id = id;
            Name = name;
            Type = type;
            ViewModel = viewModel;
        }

        public string Id { get; private set; }

        public PurchaseType Type { get; private set; }

        public string Name { get; private set; }

        public PurchaseInfoViewModel ViewModel { get; private set; }
    }

    /// <summary>
    /// Records the outcome of one purchase exactly once. Whichever of PurchaseSucceeded,
    /// PurchaseCancelled or PurchaseFailed runs first sets the status and signals the event, and
    /// later calls are ignored.
    /// </summary>
    public class PurchaseItemResultViewModel
    {
        private System.Threading.ManualResetEventSlim mSetResultEvent;
        private PurchaseResultStatus mStatus;
        private string mError;

        public PurchaseItemResultViewModel()
        {
            mSetResultEvent = new System.Threading.ManualResetEventSlim(false);
            // Status stays Awaiting until a result is recorded.
            mStatus = PurchaseResultStatus.Awaiting;
        }

        /// <summary>
        /// Set only by PurchaseSucceeded; it stays null after a cancellation or failure.
        /// </summary>
        public Data.Interfaces.Payment.Model.PurchaseItem Item { get; private set; }

        public PurchaseResultStatus Status
        {
            get
            {
                // The result methods hold the same lock, so readers see Status and Error
                // consistently with them. The monitor is reentrant, so the nested lock taken by
                // these setters inside the result methods does not deadlock.
                lock (this)
                {
                    return mStatus;
                }
            }
            private set
            {
                lock (this)
                {
                    mStatus = value;
                }
            }
        }

        public string Error
        {
            get
            {
                lock (this)
                {
                    return mError;
                }
            }
            private set
            {
                lock (this)
                {
                    mError = value;
                }
            }
        }

        public void PurchaseSucceeded(Data.Interfaces.Payment.Model.PurchaseItem item)
        {
            lock (this)
            {
                // Checking IsSet under the lock makes the first result win. For example, a success
                // reported after a failure leaves Status as Failed and Item null.
                if (!mSetResultEvent.IsSet)
                {
                    Status = PurchaseResultStatus.Succeeded;
                    Item = item;
                    Error = null;
                    mSetResultEvent.Set();
                }
            }
        }

        public void PurchaseCancelled()
        {
            lock (this)
            {
                if (!mSetResultEvent.IsSet)
                {
                    Status = PurchaseResultStatus.Cancelled;
                    Error = null;
                    mSetResultEvent.Set();
                }
            }
        }

        public void PurchaseFailed(string error = null)
        {
            lock (this)
            {
                if (!mSetResultEvent.IsSet)
                {
                    Status = PurchaseResultStatus.Failed;
                    Error = error;
                    mSetResultEvent.Set();
                }
            }
        }

        /// <summary>
        /// Blocks a thread-pool thread rather than the caller's thread. The returned task completes
        /// only after one of the three result methods has run, and never completes if none does.
        /// </summary>
        public async System.Threading.Tasks.Task AwaitResolution()
        {
            await System.Threading.Tasks.Task.Run(() =>
            {
                mSetResultEvent.Wait();
            });
        }
    }
}
